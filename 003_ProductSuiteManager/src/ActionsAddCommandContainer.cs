/*
 * Provides the "Actions.Add" command, which queues the action passed as its parameter with the
 * action manager. A null parameter disables the command, and group entries are ignored when it
 * executes.
 */
using Catel;
using Catel.IoC;
using Catel.MVVM;
using ProductSuiteManager.Managers;
using System.Threading.Tasks;

namespace ProductSuiteManager
{
    public class ActionsAddCommandContainer : CommandContainerBase<IReleaseChannelAction>
    {
        private readonly IActionManager _productActionManager;

        public ActionsAddCommandContainer(ICommandManager commandManager, IActionManager productActionManager)
            : base("Actions.Add", commandManager)
        {
            Argument.IsNotNull(() => productActionManager);

            _productActionManager = productActionManager;
        }

        protected override bool CanExecute(IReleaseChannelAction parameter)
        {
            if(parameter == null)
            {
                return false;
            }
            return true;
        }

        protected override async Task ExecuteAsync(IReleaseChannelAction parameter)
        {
            // Groups are only labels, and their own CanAddAsync always returns false, so they are
            // skipped silently instead of being queued.
            if(parameter is ReleaseChannelActionGroup)
            {
                return;
            }

            _productActionManager.AddAction(parameter);
        }
    }
}
