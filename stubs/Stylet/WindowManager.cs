// Stand-in for Stylet's window manager (WPF): shows the view named like the view model less
// "Model", with the view model as its DataContext.
using System;
using System.Windows;

namespace Stylet;

public interface IWindowManager
{
    void ShowWindow(object viewModel, object ownerViewModel);
    bool? ShowDialog(object viewModel);
}

public class WindowManager : IWindowManager
{
    public void ShowWindow(object viewModel, object ownerViewModel)
    {
        CreateWindow(viewModel, false).Show();
    }

    public bool? ShowDialog(object viewModel)
    {
        return CreateWindow(viewModel, true).ShowDialog();
    }

    private static Window CreateWindow(object viewModel, bool isDialog)
    {
        var name = viewModel.GetType().FullName!;
        var viewType = viewModel.GetType().Assembly.GetType(name[..^"Model".Length])
                       ?? throw new InvalidOperationException($"No view for {name}");
        var window = (Window)Activator.CreateInstance(viewType)!;
        window.DataContext = viewModel;
        if (viewModel is Screen screen)
        {
            screen.CloseRequested += result =>
            {
                if (isDialog) window.DialogResult = result;
                else window.Close();
            };
            window.Closed += (_, _) => screen.Close();
        }
        return window;
    }
}
