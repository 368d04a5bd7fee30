// Stand-in for Catel's CommandManagerBinding markup extension (Catel.Windows.Markup), written for this project; holds only
// the members the project calls. Binds a command property to a named command of the command manager; the command is
// looked up when it is asked, so a view may load before the command is created.
using System;
using System.Windows.Input;
using System.Windows.Markup;
using Catel.IoC;
using Catel.MVVM;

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

            public NamedCommand(string commandName)
            {
                _commandName = commandName;
            }

            public event EventHandler CanExecuteChanged
            {
                add { System.Windows.Input.CommandManager.RequerySuggested += value; }
                remove { System.Windows.Input.CommandManager.RequerySuggested -= value; }
            }

            public bool CanExecute(object parameter) => Command?.CanExecute(parameter) ?? false;

            public void Execute(object parameter) => Command?.Execute(parameter);

            private ICommand Command => ServiceLocator.Default.ResolveType<ICommandManager>().GetCommand(_commandName);
        }
    }
}
