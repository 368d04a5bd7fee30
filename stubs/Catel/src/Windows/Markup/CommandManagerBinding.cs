// Stand-in for Catel's CommandManagerBinding markup extension (Catel.Windows.Markup), written for this project; holds only
// the members the project calls. Binds a command property to a named command of the command manager; the command is
// looked up when it is asked, so a view may load before the command is created. A bound control hears WPF's requery and the
// command's own CanExecuteChanged (its container or view model invalidating it), subscribed once the command is created.
using System;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Threading;
using Catel.IoC;
using Catel.MVVM;
using Catel.Windows.Threading;

namespace Catel.Windows.Markup
{
    public class CommandManagerBinding : MarkupExtension
    {
        public CommandManagerBinding()
        {
        }

        public CommandManagerBinding(string commandName)
        {
            CommandName = commandName;
        }

        [ConstructorArgument("commandName")]
        public string CommandName { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider) => new NamedCommand(CommandName);

        private sealed class NamedCommand : ICommand
        {
            private readonly string _commandName;
            private EventHandler _canExecuteChanged;
            private Dispatcher _dispatcher;
            private ICommandManager _commandManager;
            private ICommand _subscribedCommand;

            public NamedCommand(string commandName)
            {
                _commandName = commandName;
            }

            public event EventHandler CanExecuteChanged
            {
                add
                {
                    System.Windows.Input.CommandManager.RequerySuggested += value;
                    if (_canExecuteChanged is null)
                    {
                        SubscribeToCommand();
                    }

                    _canExecuteChanged += value;
                }
                remove
                {
                    System.Windows.Input.CommandManager.RequerySuggested -= value;
                    _canExecuteChanged -= value;
                    if (_canExecuteChanged is null)
                    {
                        UnsubscribeFromCommand();
                    }
                }
            }

            public bool CanExecute(object parameter) => Command?.CanExecute(parameter) ?? false;

            public void Execute(object parameter) => Command?.Execute(parameter);

            private ICommand Command => ServiceLocator.Default.ResolveType<ICommandManager>().GetCommand(_commandName);

            /// <summary>
            /// Listens to the named command, or, while it is not created yet, to the command manager until it is.
            /// </summary>
            private void SubscribeToCommand()
            {
                // The controls are told on the thread they subscribed from (the UI thread), whichever thread invalidates.
                _dispatcher = DispatcherHelper.CurrentDispatcher;
                _commandManager = ServiceLocator.Default.ResolveType<ICommandManager>();
                _commandManager.CommandCreated += OnCommandCreated;

                var command = _commandManager.GetCommand(_commandName);
                if (command is not null)
                {
                    _commandManager.CommandCreated -= OnCommandCreated;
                    _subscribedCommand = command;
                    command.CanExecuteChanged += OnCommandCanExecuteChanged;
                }
            }

            private void UnsubscribeFromCommand()
            {
                if (_commandManager is not null)
                {
                    _commandManager.CommandCreated -= OnCommandCreated;
                }

                if (_subscribedCommand is not null)
                {
                    _subscribedCommand.CanExecuteChanged -= OnCommandCanExecuteChanged;
                }

                _commandManager = null;
                _subscribedCommand = null;
            }

            private void OnCommandCreated(object sender, CommandCreatedEventArgs e)
            {
                if (e.Name != _commandName || _subscribedCommand is not null || _canExecuteChanged is null)
                {
                    return;
                }

                ((ICommandManager)sender).CommandCreated -= OnCommandCreated;
                _subscribedCommand = e.Command;
                e.Command.CanExecuteChanged += OnCommandCanExecuteChanged;
                OnCommandCanExecuteChanged(e.Command, EventArgs.Empty);
            }

            private void OnCommandCanExecuteChanged(object sender, EventArgs e)
                => _dispatcher.BeginInvokeIfRequired(() => _canExecuteChanged?.Invoke(this, EventArgs.Empty));
        }
    }
}
