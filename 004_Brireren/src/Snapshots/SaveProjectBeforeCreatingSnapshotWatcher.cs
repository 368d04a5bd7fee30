/*
 * Saves the active project whenever the snapshot manager is about to create a snapshot. The files
 * copied into the snapshot then hold the latest edits rather than the last saved state.
 */
using System.Threading.Tasks;
using Orc.ProjectManagement;
using Catel;
using Catel.Threading;
using Orc.Snapshots;

namespace Brireren.Snapshots
{
    public class SaveProjectBeforeCreatingSnapshotWatcher : ProjectWatcherBase
    {
        #region Fields
        private readonly ISnapshotManager _snapshotManager;
        #endregion

        #region Constructors
        public SaveProjectBeforeCreatingSnapshotWatcher(IProjectManager projectManager, ISnapshotManager snapshotManager)
            : base(projectManager)
        {
            Argument.IsNotNull(() => snapshotManager);

            _snapshotManager = snapshotManager;

            _snapshotManager.SnapshotCreatingAsync += OnSnapshotManagerSnapshotCreatingAsync;
        }
        #endregion

        #region Methods
        public async Task OnSnapshotManagerSnapshotCreatingAsync(object? sender, SnapshotEventArgs e)
        {
            // Passing null gives SaveAsync no explicit location.
            await ProjectManager.SaveAsync(null);
        }
        #endregion
    }
}
