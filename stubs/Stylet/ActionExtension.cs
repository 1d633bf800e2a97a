// Stand-in for Stylet's {s:Action Method} markup extension (WPF): a command that calls Method on
// the element's DataContext, enabled by its CanMethod property where there is one.
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;

namespace Stylet;

public class ActionExtension : MarkupExtension
{
    public string Method { get; }

    public ActionExtension(string method)
    {
        Method = method;
    }

    public override object ProvideValue(IServiceProvider serviceProvider)
    {
        var target = (serviceProvider.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget)?.TargetObject;
        return new ActionCommand((FrameworkElement)target!, Method);
    }

    private class ActionCommand : ICommand
    {
        private readonly FrameworkElement _element;
        private readonly string _method;

        public ActionCommand(FrameworkElement element, string method)
        {
            _element = element;
            _method = method;
            element.DataContextChanged += (_, _) => CommandManager.InvalidateRequerySuggested();
        }

        public event EventHandler? CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public bool CanExecute(object? parameter)
        {
            var target = _element.DataContext;
            if (target == null) return false;
            var guard = target.GetType().GetProperty("Can" + _method);
            return guard == null || (bool)guard.GetValue(target)!;
        }

        public void Execute(object? parameter)
        {
            var target = _element.DataContext;
            var method = target.GetType().GetMethod(_method)!;
            method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { parameter });
        }
    }
}
