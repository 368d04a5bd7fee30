/*
 * Runs the command that empties the queue of pending release-channel actions. It subscribes to the
 * action manager's add, remove and clear events and re-queries its enabled state on each one. The
 * command is therefore enabled exactly while at least one action is queued.
 */
using System;
using System.Threading.Tasks;
using Catel;
using Catel.MVVM;
using ProductSuiteManager.Managers;

namespace ProductSuiteManager
{
    public class ActionsClearCommandContainer : CommandContainerBase
    {
        #region Fields
        /// <summary>
        /// Holds the queued actions and raises the change events that this command's enabled state
        /// depends on.
        /// </summary>
        private readonly IActionManager _productActionManager;
        #endregion

        #region Constructors
        public ActionsClearCommandContainer(ICommandManager commandManager, IActionManager productActionManager)
            : base("Actions.Clear", commandManager)
        {
            Argument.IsNotNull(() => productActionManager);

            _productActionManager = productActionManager;

            // Without these three handlers, CanExecute would only be re-evaluated when something
            // else asked, and the enabled state could lag behind the real queue.
            _productActionManager.ActionAdded += OnProductActionManagerActionAdded;
            _productActionManager.ActionRemoved += OnProductActionManagerActionRemoved;
            _productActionManager.Cleared += OnProductActionManagerCleared;
        }

        protected override bool CanExecute(object parameter)
        {
            // Counts a fresh snapshot of the queue, so an empty queue disables the command.
            return _productActionManager.GetActions().Length > 0;
        }

        protected override async Task ExecuteAsync(object parameter)
        {
            _productActionManager.Clear();
        }

        private void OnProductActionManagerActionAdded(object sender, ActionEventArgs e)
        {
            InvalidateCommand();
        }

        private void OnProductActionManagerActionRemoved(object sender, ActionEventArgs e)
        {
            InvalidateCommand();
        }

        private void OnProductActionManagerCleared(object sender, EventArgs e)
        {
            InvalidateCommand();
        }
        #endregion
    }
}
