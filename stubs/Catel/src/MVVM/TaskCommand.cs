// Stand-in for Catel's TaskCommand and TaskCommand<T> (Catel.MVVM), written for this project; holds only the members the project calls.
// Runs the given asynchronous function with the command parameter; while it runs the command cannot run again.
using System;
using System.Threading.Tasks;

namespace Catel.MVVM
{
    /// <summary>
    /// Catel's TaskCommand can also be cancelled, through constructors that take a function with a
    /// CancellationToken and a Cancel method. This stub has neither, so a running command always
    /// goes on until its task ends.
    /// </summary>
    public class TaskCommand<TExecuteParameter, TCanExecuteParameter> : ICatelCommand
    {
        private readonly Func<TExecuteParameter, Task> _execute;
        private readonly Func<TCanExecuteParameter, bool> _canExecute;

        public TaskCommand(Func<TExecuteParameter, Task> execute, Func<TCanExecuteParameter, bool> canExecute = null, object tag = null)
        {
            Argument.IsNotNull(nameof(execute), execute);

            _execute = execute;
            _canExecute = canExecute;
            Tag = tag;
        }

        public event EventHandler CanExecuteChanged;

        public event EventHandler<CommandExecutedEventArgs> Executed;

        public object Tag { get; }

        public bool IsExecuting { get; private set; }

        public bool CanExecute(object parameter)
            => !IsExecuting && (_canExecute is null || _canExecute(CommandParameter.Convert<TCanExecuteParameter>(parameter)));

        public async void Execute(object parameter) => await ExecuteAsync(parameter);

        public async Task ExecuteAsync(object parameter)
        {
            if (!CanExecute(parameter))
            {
                return;
            }

            IsExecuting = true;
            RaiseCanExecuteChanged();

            try
            {
                await _execute(CommandParameter.Convert<TExecuteParameter>(parameter));
            }
            finally
            {
                IsExecuting = false;
                RaiseCanExecuteChanged();
            }

            Executed?.Invoke(this, new CommandExecutedEventArgs(this, parameter));
        }

        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }

    public class TaskCommand<TExecuteParameter> : TaskCommand<TExecuteParameter, TExecuteParameter>
    {
        public TaskCommand(Func<TExecuteParameter, Task> execute, Func<TExecuteParameter, bool> canExecute = null, object tag = null)
            : base(execute, canExecute, tag)
        {
        }
    }

    public class TaskCommand : TaskCommand<object, object>
    {
        public TaskCommand(Func<Task> execute, Func<bool> canExecute = null, object tag = null)
            : base(_ => execute(), canExecute is null ? null : _ => canExecute(), tag)
        {
            Argument.IsNotNull(nameof(execute), execute);
        }
    }
}
