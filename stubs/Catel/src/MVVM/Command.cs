// Stand-in for Catel's Command and Command<T> (Catel.MVVM), written for this project; holds only the members the project calls.
// Runs the given action with the command parameter when the optional can-execute check allows it.
using System;

namespace Catel.MVVM
{
    public class Command<TExecuteParameter, TCanExecuteParameter> : ICatelCommand
    {
        private readonly Action<TExecuteParameter> _execute;
        private readonly Func<TCanExecuteParameter, bool> _canExecute;

        public Command(Action<TExecuteParameter> execute, Func<TCanExecuteParameter, bool> canExecute = null, object tag = null)
        {
            Argument.IsNotNull(nameof(execute), execute);

            _execute = execute;
            _canExecute = canExecute;
            Tag = tag;
        }

        public event EventHandler CanExecuteChanged;

        public event EventHandler<CommandExecutedEventArgs> Executed;

        public object Tag { get; }

        public bool CanExecute(object parameter) => _canExecute is null || _canExecute(CommandParameter.Convert<TCanExecuteParameter>(parameter));

        public void Execute(object parameter)
        {
            if (!CanExecute(parameter))
            {
                return;
            }

            _execute(CommandParameter.Convert<TExecuteParameter>(parameter));
            Executed?.Invoke(this, new CommandExecutedEventArgs(this, parameter));
        }

        /// <summary>
        /// The event is raised on the calling thread here; Catel's command dispatches it to the UI
        /// thread.
        /// </summary>
        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }

    public class Command<TExecuteParameter> : Command<TExecuteParameter, TExecuteParameter>
    {
        public Command(Action<TExecuteParameter> execute, Func<TExecuteParameter, bool> canExecute = null, object tag = null)
            : base(execute, canExecute, tag)
        {
        }
    }

    public class Command : Command<object, object>
    {
        public Command(Action execute, Func<bool> canExecute = null, object tag = null)
            : base(_ => execute(), canExecute is null ? null : _ => canExecute(), tag)
        {
            Argument.IsNotNull(nameof(execute), execute);
        }
    }

    public class CommandExecutedEventArgs : EventArgs
    {
        public CommandExecutedEventArgs(ICatelCommand command, object commandParameter)
        {
            Command = command;
            CommandParameter = commandParameter;
        }

        public ICatelCommand Command { get; }

        public object CommandParameter { get; }
    }

    internal static class CommandParameter
    {
        public static T Convert<T>(object parameter)
        {
            if (parameter is T typed)
            {
                return typed;
            }

            if (parameter is null)
            {
                return default;
            }

            var targetType = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (targetType.IsEnum && parameter is string text)
            {
                return (T)Enum.Parse(targetType, text);
            }

            if (parameter is IConvertible && typeof(IConvertible).IsAssignableFrom(targetType))
            {
                return (T)System.Convert.ChangeType(parameter, targetType, System.Globalization.CultureInfo.InvariantCulture);
            }

            return (T)parameter;
        }
    }
}
