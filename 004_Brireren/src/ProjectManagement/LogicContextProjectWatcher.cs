/*
 * Keeps the logic context in step with project refresh and activation by forwarding those hooks to
 * a LogicContextProjectWorkflowItem created through the type factory. The item can veto a refresh.
 * Canceled, failed and completed refreshes, canceled and failed activations, and completed
 * activations are all passed on, so the item learns how each operation ended.
 */
using Catel;
using Catel.IoC;
using Orc.ProjectManagement;
using System;
using System.Threading.Tasks;
using Catel.Data;
using Catel.MVVM;
using Brireren.Services;

namespace Brireren.ProjectManagement
{
    /// <summary>
    /// Project watcher for <see cref="LogicContextProjectWorkflowItem"/>.
    /// </summary>
    public class LogicContextProjectWatcher : ProjectWatcherBase
    {
        #region Fields
        private readonly LogicContextProjectWorkflowItem _logicContextProjectWorkflowItem;
        #endregion

        #region Constructors
        public LogicContextProjectWatcher(IProjectManager projectManager, ITypeFactory typeFactory)
            : base(projectManager)
        {
            Argument.IsNotNull(() => typeFactory);

            _logicContextProjectWorkflowItem = typeFactory.CreateInstance<LogicContextProjectWorkflowItem>();
        }
        #endregion

        /// <summary>
        /// Returns at once if the refresh is already cancelled. Otherwise a false result from the
        /// item cancels it, and because Cancel is written only while it is false, a true result
        /// never undoes an earlier cancellation.
        /// </summary>
        protected override async Task OnRefreshingAsync(ProjectCancelEventArgs e)
        {
            if (e.Cancel)
            {
                return;
            }

            e.Cancel = !(await _logicContextProjectWorkflowItem.RefreshingAsync(e.Project));
        }

        protected override Task OnRefreshingCanceledAsync(IProject project)
        {
            return _logicContextProjectWorkflowItem.RefreshingCanceledAsync(project);
        }

        protected override Task OnRefreshingFailedAsync(IProject project, Exception exception, IValidationContext validationContext)
        {
            return _logicContextProjectWorkflowItem.RefreshingFailedAsync(project, exception, validationContext);
        }

        protected override Task OnRefreshedAsync(IProject project)
        {
            return _logicContextProjectWorkflowItem.RefreshedAsync(project);
        }

        protected override Task OnActivationCanceledAsync(IProject project)
        {
            return _logicContextProjectWorkflowItem.ActivationCanceledAsync(project);
        }

        /// <summary>
        /// The activation-failed hook has no validation context, so an empty one is created to
        /// match the item's method.
        /// </summary>
        protected override Task OnActivationFailedAsync(IProject project, Exception exception)
        {
            return _logicContextProjectWorkflowItem.ActivationFailedAsync(project, exception, new ValidationContext());
        }

        /// <summary>
        /// Unlike refreshing, activation itself is not vetoed here; only its outcomes are
        /// forwarded.
        /// </summary>
        protected override Task OnActivatedAsync(IProject oldProject, IProject newProject)
        {
            return _logicContextProjectWorkflowItem.ActivatedAsync(oldProject, newProject);
        }
    }
}
