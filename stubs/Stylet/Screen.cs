// Stand-in for Stylet's Screen: property change notification, a display name and closing.
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace Stylet;

public class Screen : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>Raised by RequestClose; the window manager closes the view with the result.</summary>
    internal event Action<bool?>? CloseRequested;

    private string? _displayName;
    public string? DisplayName
    {
        get => _displayName;
        set => SetAndNotify(ref _displayName, value);
    }

    public void NotifyOfPropertyChange<T>(Expression<Func<T>> property)
    {
        OnPropertyChanged(((MemberExpression)property.Body).Member.Name);
    }

    public void OnPropertyChanged([CallerMemberName] string propertyName = "")
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    protected void SetAndNotify<T>(ref T field, T value, [CallerMemberName] string propertyName = "")
    {
        field = value;
        OnPropertyChanged(propertyName);
    }

    /// <summary>Asks the view that shows this screen to close with the given dialog result.</summary>
    public void RequestClose(bool? dialogResult = null)
    {
        CloseRequested?.Invoke(dialogResult);
    }

    /// <summary>Ends the screen; the host's side calls it when the screen's view goes away.</summary>
    public void Close()
    {
        OnClose();
    }

    protected virtual void OnClose()
    {
    }
}
