/*
 * Handles failed project operations by forwarding the load, refresh and save failure hooks to a
 * FailingProjectWorkflowItem created through the type factory. Only failure hooks are overridden,
 * so successful or canceled operations never reach the item through this watcher.
 */
using Catel;
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using Brireren.Services;
using Orc.ProjectManagement;
using Orchestra.Services;
using System;
using System.Threading.Tasks;
using Catel.Data;

namespace Brireren.ProjectManagement
{
    /// <summary>
    /// Project watcher for <see cref="FailingProjectWorkflowItem"/>.
    /// </summary>
    public class FailingProjectWatcher : ProjectWatcherBase
    {
        #region Fields
        private readonly FailingProjectWorkflowItem _failingProjectWorkflowItem;
        #endregion

        #region Constructors
        public FailingProjectWatcher(IProjectManager projectManager, IMessageService messageService,
            IDispatcherService dispatcherService, IRecentlyUsedItemsService recentlyUsedItemsService,
            ICommandManager commandManager, ITypeFactory typeFactory)
            : base(projectManager)
        {
            Argument.IsNotNull(() => typeFactory);

            // The item gets its own services through the type factory; the watcher holds no other
            // state.
            _failingProjectWorkflowItem = typeFactory.CreateInstance<FailingProjectWorkflowItem>();
        }

        protected override Task OnLoadingFailedAsync(string location, Exception exception, IValidationContext validationContext)
        {
            // The exception and validation context from the failed load are passed through
            // unchanged.
            return _failingProjectWorkflowItem.LoadingFailedAsync(location, exception, validationContext);
        }

        protected override Task OnRefreshingFailedAsync(IProject project, Exception exception, IValidationContext validationContext)
        {
            return _failingProjectWorkflowItem.RefreshingFailedAsync(project, exception, validationContext);
        }

        protected override Task OnSavingFailedAsync(IProject project, Exception exception)
        {
            // Saving failures carry no validation context, so a new empty one is created to match
            // the signature the item uses for load and refresh failures.
            return _failingProjectWorkflowItem.SavingFailedAsync(project, exception, new ValidationContext());
        }
        #endregion
    }
}
