/*
 * Reloads the snapshot list from the snapshot manager whenever the project manager activates,
 * refreshes or closes a project, so the list follows the current project. Loading a project on its
 * own triggers nothing.
 */
using System.Threading.Tasks;
using Orc.ProjectManagement;
using Catel;
using Catel.Threading;
using Orc.Snapshots;

namespace Brireren.Snapshots
{
    public class LoadSnapshotsOnProjectEventsWatcher : ProjectWatcherBase
    {
        #region Fields
        private readonly ISnapshotManager _snapshotManager;
        #endregion

        #region Constructors
        public LoadSnapshotsOnProjectEventsWatcher(IProjectManager projectManager, ISnapshotManager snapshotManager)
            : base(projectManager)
        {
            Argument.IsNotNull(() => snapshotManager);

            _snapshotManager = snapshotManager;
        }
        #endregion

        #region Methods
        protected override async Task OnActivatedAsync(IProject oldProject, IProject? newProject)
        {
            // Runs on every activation, including one where newProject is null, so the list is
            // also reloaded when no project becomes active.
            await _snapshotManager.LoadAsync();
        }

        protected override Task OnLoadedAsync(IProject project)
        {
            // Loading needs no work here; returning a completed task keeps the override
            // synchronous.
            return TaskHelper.Completed;
        }

        protected override async Task OnRefreshedAsync(IProject project)
        {
            await _snapshotManager.LoadAsync();
        }

        protected override async Task OnClosedAsync(IProject project)
        {
            await _snapshotManager.LoadAsync();
        }
        #endregion
    }
}
