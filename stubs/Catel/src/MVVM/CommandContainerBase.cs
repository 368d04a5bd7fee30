// Stand-in for Catel's CommandContainerBase and CommandContainerBase<T> (Catel.MVVM), written for this project; holds only the
// members the project calls. A container builds one command from its Execute/ExecuteAsync and CanExecute overrides and
// registers it with the command manager under the command name (the name must already be created).
using System.Threading.Tasks;
using Catel.Threading;

namespace Catel.MVVM
{
    public abstract class CommandContainerBase<TParameter>
    {
        private readonly TaskCommand<TParameter> _command;

        protected CommandContainerBase(string commandName, ICommandManager commandManager)
        {
            Argument.IsNotNullOrWhitespace(nameof(commandName), commandName);
            Argument.IsNotNull(nameof(commandManager), commandManager);

            CommandName = commandName;
            CommandManager = commandManager;

            _command = new TaskCommand<TParameter>(ExecuteAsync, CanExecute, commandName);
            commandManager.RegisterCommand(commandName, _command);
        }

        public string CommandName { get; }

        protected ICommandManager CommandManager { get; }

        protected void InvalidateCommand() => _command.RaiseCanExecuteChanged();

        protected virtual bool CanExecute(TParameter parameter) => true;

        protected virtual void Execute(TParameter parameter)
        {
        }

        protected virtual Task ExecuteAsync(TParameter parameter)
        {
            Execute(parameter);
            return TaskHelper.Completed;
        }
    }

    public abstract class CommandContainerBase : CommandContainerBase<object>
    {
        protected CommandContainerBase(string commandName, ICommandManager commandManager)
            : base(commandName, commandManager)
        {
        }
    }
}
