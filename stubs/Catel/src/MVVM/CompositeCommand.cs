// Stand-in for Catel's CompositeCommand (Catel.MVVM), written for this project; holds only the members the project calls.
// Holds the commands registered for one named command; it can run when at least one of them can, and runs every one that can.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Catel.MVVM
{
    public class CompositeCommand : ICatelCommand
    {
        private readonly List<ICommand> _commands = new List<ICommand>();
        private readonly object _lock = new object();

        public event EventHandler CanExecuteChanged;

        public object Tag { get; set; }

        public void RegisterCommand(ICommand command)
        {
            Argument.IsNotNull(nameof(command), command);

            lock (_lock)
            {
                _commands.Add(command);
            }

            command.CanExecuteChanged += OnCommandCanExecuteChanged;
            RaiseCanExecuteChanged();
        }

        public void UnregisterCommand(ICommand command)
        {
            lock (_lock)
            {
                _commands.Remove(command);
            }

            command.CanExecuteChanged -= OnCommandCanExecuteChanged;
            RaiseCanExecuteChanged();
        }

        public IEnumerable<ICommand> GetCommands()
        {
            lock (_lock)
            {
                return _commands.ToArray();
            }
        }

        public bool CanExecute(object parameter) => GetCommands().Any(x => x.CanExecute(parameter));

        public void Execute(object parameter)
        {
            foreach (var command in GetCommands().Where(x => x.CanExecute(parameter)))
            {
                command.Execute(parameter);
            }
        }

        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);

        private void OnCommandCanExecuteChanged(object sender, EventArgs e) => RaiseCanExecuteChanged();
    }
}
