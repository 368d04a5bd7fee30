/*
 * When a snapshot outside the "Automatic" category is restored, every automatic snapshot is
 * removed and the manager is saved. The automatic history then starts again from the restored
 * manual state.
 */
using System.Linq;
using Catel;
using Catel.Logging;
using Orc.Snapshots;

namespace Brireren.Snapshots
{
    public class ClearAutomaticSnapshotsOnManualSnapshotRestoreWatcher
    {
        #region Fields
        private static readonly ILog Log = LogManager.GetLogger(typeof(ClearAutomaticSnapshotsOnManualSnapshotRestoreWatcher));

        private readonly ISnapshotManager _snapshotManager;
        #endregion

        #region Constructors
        public ClearAutomaticSnapshotsOnManualSnapshotRestoreWatcher(ISnapshotManager snapshotManager)
        {
            Argument.IsNotNull(() => snapshotManager);

            _snapshotManager = snapshotManager;

            _snapshotManager.SnapshotRestored += OnSnapshotManagerSnapshotRestored;
        }
        #endregion

        #region Methods
        private async void OnSnapshotManagerSnapshotRestored(object? sender, SnapshotEventArgs e)
        {
            // Restoring an automatic snapshot returns early and leaves the automatic list intact.
            var category = e.Snapshot?.Category;
            if (category.EqualsIgnoreCase("Automatic"))
            {
                return;
            }

            Log.Info($"Restored manual snapshot '{e.Snapshot}', clearing all automatic snapshots");

            // ToList copies the matches first, so the removals below do not change the collection
            // while it is being enumerated.
            var snapshots = _snapshotManager.Snapshots.Where(x => x.Category.EqualsIgnoreCase("Automatic")).ToList();
            foreach (var snapshot in snapshots)
            {
                _snapshotManager.Remove(snapshot);
            }

            // A single save after all the removals persists the pruned list.
            await _snapshotManager.SaveAsync();
        }
        #endregion
    }
}
