/*
 * Coordinates refresh tracking with loading, closing and saving by forwarding those hooks to a
 * RefreshProjectWorkflowItem created through the type factory. The item can veto closing and
 * saving. It also receives canceled closes and the failed, canceled and completed outcomes of
 * saves. OnRefreshRequiredAsync passes the manager's refresh-required notice on to the item.
 */
using Catel;
using Catel.IoC;
using Catel.Logging;
using Orc.ProjectManagement;
using System;
using System.Threading.Tasks;
using Catel.Data;

namespace Brireren.ProjectManagement
{
    /// <summary>
    /// Project watcher for <see cref="RefreshProjectWorkflowItem"/>.
    /// </summary>
    public class RefreshProjectWatcher : ProjectWatcherBase
    {
        #region Fields
        private static readonly ILog Log = LogManager.GetLogger(typeof(RefreshProjectWatcher));

        private readonly RefreshProjectWorkflowItem _refreshProjectWorkflowItem;
        #endregion

        #region Constructors
        public RefreshProjectWatcher(IProjectManager projectManager, ITypeFactory typeFactory)
            : base(projectManager)
        {
            Argument.IsNotNull(() => typeFactory);

            _refreshProjectWorkflowItem = typeFactory.CreateInstance<RefreshProjectWorkflowItem>();
        }

        protected override Task OnLoadedAsync(IProject project)
        {
            return _refreshProjectWorkflowItem.LoadedAsync(project);
        }

        /// <summary>
        /// An earlier cancellation skips the call; otherwise a false result from the item cancels
        /// the close, so the project stays open.
        /// </summary>
        protected override async Task OnClosingAsync(ProjectCancelEventArgs e)
        {
            if (e.Cancel)
            {
                return;
            }

            e.Cancel = !(await _refreshProjectWorkflowItem.ClosingAsync(e.Project));
        }

        protected override Task OnClosingCanceledAsync(IProject project)
        {
            return _refreshProjectWorkflowItem.ClosingCanceledAsync(project);
        }

        /// <summary>
        /// Same pattern as closing: Cancel is only written while it is false, so the item can block
        /// a save but never re-enable one that another handler blocked.
        /// </summary>
        protected override async Task OnSavingAsync(ProjectCancelEventArgs e)
        {
            if (e.Cancel)
            {
                return;
            }

            e.Cancel = !(await _refreshProjectWorkflowItem.SavingAsync(e.Project));
        }
        
        protected override Task OnSavingFailedAsync(IProject project, Exception exception)
        {
            // An empty ValidationContext is created because this hook provides none.
            return _refreshProjectWorkflowItem.SavingFailedAsync(project, exception, new ValidationContext());
        }

        protected override Task OnSavingCanceledAsync(IProject project)
        {
            return _refreshProjectWorkflowItem.SavingCanceledAsync(project);
        }

        protected override Task OnSavedAsync(IProject project)
        {
            return _refreshProjectWorkflowItem.SavedAsync(project);
        }
        #endregion


        /// <summary>
        /// The refresh-required notice cannot be cancelled, so the item's task is the only result
        /// returned.
        /// </summary>
        protected override Task OnRefreshRequiredAsync(IProject project)
        {
            return _refreshProjectWorkflowItem.OnRefreshRequiredAsync(project);
        }
    }
}
