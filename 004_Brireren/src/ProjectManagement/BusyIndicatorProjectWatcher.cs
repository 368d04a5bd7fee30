/*
 * Drives the busy indicator around loading and saving a project by forwarding each stage to a
 * BusyIndicatorProjectWorkflowItem built through the type factory. The loading and saving hooks
 * can veto the operation: the item returns a boolean, and false sets Cancel on the event args. The
 * canceled, failed and completed hooks only pass their arguments on, so the item hears both the
 * start and the end of each operation.
 */
using Catel;
using Catel.IoC;
using Catel.Services;
using Brireren.Services;
using Orc.ProjectManagement;
using System;
using System.Threading.Tasks;
using Catel.Data;

namespace Brireren.ProjectManagement
{
    /// <summary>
    /// Project watcher for <see cref="BusyIndicatorProjectWorkflowItem"/>.
    /// </summary>
    public class BusyIndicatorProjectWatcher : ProjectWatcherBase
    {
        #region Fields
        private readonly BusyIndicatorProjectWorkflowItem _busyIndicatorProjectWorkflowItem;
        #endregion

        #region Constructors
        public BusyIndicatorProjectWatcher(IProjectManager projectManager, IPleaseWaitService pleaseWaitService, ITypeFactory typeFactory)
            : base(projectManager)
        {
            Argument.IsNotNull(() => typeFactory);

            _busyIndicatorProjectWorkflowItem = typeFactory.CreateInstance<BusyIndicatorProjectWorkflowItem>();
        }
        #endregion

        protected override async Task OnLoadingAsync(ProjectCancelEventArgs e)
        {
            // Once an earlier handler has cancelled, the item is not called at all for a load that
            // will not happen.
            if (e.Cancel)
            {
                return;
            }

            // Cancel is only written while it is false, so this line can set it to true but never
            // reverses another handler's cancellation; a true result from the item leaves it
            // false.
            e.Cancel = !(await _busyIndicatorProjectWorkflowItem.LoadingAsync(e.Location));
        }

        protected override Task OnLoadingCanceledAsync(string location)
        {
            return _busyIndicatorProjectWorkflowItem.LoadingCanceledAsync(location);
        }

        protected override Task OnLoadingFailedAsync(string location, Exception exception, IValidationContext validationContext)
        {
            return _busyIndicatorProjectWorkflowItem.LoadingFailedAsync(location, exception, validationContext);
        }

        protected override Task OnLoadedAsync(IProject project)
        {
            return _busyIndicatorProjectWorkflowItem.LoadedAsync(project);
        }

        protected override async Task OnSavingAsync(ProjectCancelEventArgs e)
        {
            if (e.Cancel)
            {
                return;
            }

            // Same veto pattern as loading, applied to the project being saved.
            e.Cancel = !(await _busyIndicatorProjectWorkflowItem.SavingAsync(e.Project));
        }

        protected override Task OnSavingCanceledAsync(IProject project)
        {
            return _busyIndicatorProjectWorkflowItem.SavingCanceledAsync(project);
        }

        protected override Task OnSavingFailedAsync(IProject project, Exception exception)
        {
            // The saving-failed hook supplies no validation context, so an empty ValidationContext
            // is created to fit the item's signature.
            return _busyIndicatorProjectWorkflowItem.SavingFailedAsync(project, exception, new ValidationContext());
        }

        protected override Task OnSavedAsync(IProject project)
        {
            return _busyIndicatorProjectWorkflowItem.SavedAsync(project);
        }
    }
}
