/*
 * Provides the "Actions.Apply" command, which is enabled only while the action manager holds at
 * least one queued action. Executing it finishes the Select state on the application state service
 * and does not touch the queued actions itself.
 */
using Catel;
using Catel.IoC;
using Catel.MVVM;
using System.Linq;
using System.Threading.Tasks;
using ProductSuiteManager.Managers;
using ProductSuiteManager.Services;

namespace ProductSuiteManager
{
    public class ActionsApplyCommandContainer : CommandContainerBase
    {
        private readonly IActionManager _productActionManager;
        private readonly IApplicationStateService _applicationStateService;

        public ActionsApplyCommandContainer(
            ICommandManager commandManager, 
            IActionManager productActionManager,
            IApplicationStateService applicationStateService)
            : base("Actions.Apply", commandManager)
        {
            Argument.IsNotNull(() => productActionManager);
            Argument.IsNotNull(() => applicationStateService);

            _productActionManager = productActionManager;
            _applicationStateService = applicationStateService;

            // Any add, remove or clear can change whether actions exist, so each event invalidates
            // the command to re-run CanExecute. Without these handlers the command would keep a
            // stale enabled state.
            _productActionManager.ActionAdded += OnProductActionManagerActionAdded;
            _productActionManager.ActionRemoved += OnProductActionManagerActionRemoved;
            _productActionManager.Cleared += OnProductActionManagerCleared;
        }

        protected override bool CanExecute(object parameter)
        {
            var actions = _productActionManager.GetActions();
            return actions.Any();
        }

        /// <summary>
        /// The parameter is ignored, and only the state transition happens here.
        /// </summary>
        protected override async Task ExecuteAsync(object parameter)
        {
            _applicationStateService.FinishState(ApplicationState.Select);
        }

        private void OnProductActionManagerActionAdded(object sender, ActionEventArgs e)
        {
            InvalidateCommand();
        }

        private void OnProductActionManagerActionRemoved(object sender, ActionEventArgs e)
        {
            InvalidateCommand();
        }

        private void OnProductActionManagerCleared(object sender, System.EventArgs e)
        {
            InvalidateCommand();
        }
    }
}
