/*
 * Removes one queued release-channel action from the action manager, namely the one passed as the
 * command parameter.
 */
using System.Threading.Tasks;
using Catel;
using Catel.MVVM;
using ProductSuiteManager.Managers;

namespace ProductSuiteManager
{
    public class ActionsRemoveCommandContainer : CommandContainerBase<object>
    {
        #region Fields
        private readonly IActionManager _productActionManager;
        #endregion

        #region Constructors
        public ActionsRemoveCommandContainer(ICommandManager commandManager, IActionManager productActionManager)
            : base("Actions.Remove", commandManager)
        {
            Argument.IsNotNull(() => productActionManager);

            _productActionManager = productActionManager;
        }

        protected override bool CanExecute(object parameter)
        {
            // Any non-null parameter enables the command, but the type is not checked. Any object
            // other than an IReleaseChannelAction fails the cast below.
            return parameter is not null;
        }

        protected override async Task ExecuteAsync(object parameter)
        {
            _productActionManager.RemoveAction((IReleaseChannelAction)parameter);
        }
        #endregion
    }
}
