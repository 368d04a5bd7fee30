/*
 * Caps the number of automatic snapshots, with a default limit of 6. Each time an automatic
 * snapshot is added, the oldest automatic ones by creation time are removed until at most
 * MaximumAutomaticSnapshots remain. Manual snapshots are never counted or removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Catel;
using Catel.Logging;
using Orc.Snapshots;

namespace Brireren.Snapshots
{
    public class TrimAutomaticSnapshotsWatcher
    {
        #region Fields
        private static readonly ILog Log = LogManager.GetLogger(typeof(TrimAutomaticSnapshotsWatcher));

        private readonly ISnapshotManager _snapshotManager;
        #endregion

        #region Constructors
        public TrimAutomaticSnapshotsWatcher(ISnapshotManager snapshotManager)
        {
            Argument.IsNotNull(() => snapshotManager);

            _snapshotManager = snapshotManager;

            _snapshotManager.SnapshotAdded += OnSnapshotManagerSnapshotAdded;

            MaximumAutomaticSnapshots = 6;
        }
        #endregion

        #region Properties
        public int MaximumAutomaticSnapshots { get; set; }
        #endregion

        #region Methods
        private void OnSnapshotManagerSnapshotAdded(object? sender, SnapshotEventArgs e)
        {
            var snapshot = e.Snapshot;
            // Adding a manual snapshot never triggers trimming.
            if (!snapshot.Category.EqualsIgnoreCase("Automatic"))
            {
                return;
            }

            var automaticSnapshots = _snapshotManager.Snapshots
                .Where(snapshot => snapshot.Category.EqualsIgnoreCase("Automatic"))
                .OrderBy(snapshot => snapshot.Created)
                .ToList();

            // At or below the limit nothing is removed.
            if (automaticSnapshots.Count <= MaximumAutomaticSnapshots)
            {
                return;
            }

            Log.Debug($"App contains '{automaticSnapshots.Count}', bringing back to '{MaximumAutomaticSnapshots}'");

            // Example: 8 automatic snapshots with a limit of 6 gives 2, so indexes 0 and 1 are
            // removed. Because the list is sorted ascending by Created, these are the two oldest.
            // A limit of 0 removes every automatic snapshot, including the one just added.
            var leftToRemove = automaticSnapshots.Count - MaximumAutomaticSnapshots;
            for (var i = 0; i < leftToRemove; i++)
            {
                var snapshotToRemove = automaticSnapshots[i];
                _snapshotManager.Remove(snapshotToRemove);
            }
        }
        #endregion
    }
}
