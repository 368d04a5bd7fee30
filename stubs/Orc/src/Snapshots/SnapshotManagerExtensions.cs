// Stand-in for Orc.Snapshots, written for this project; holds only the members the project calls.
using System;
using System.Linq;
using System.Threading.Tasks;
using Catel;

namespace Orc.Snapshots
{
    public static class SnapshotManagerExtensions
    {
        /// <summary>
        /// The snapshot with the given title (case-insensitive); null when none.
        /// </summary>
        public static ISnapshot FindSnapshot(this ISnapshotManager snapshotManager, string title)
        {
            Argument.IsNotNull(nameof(snapshotManager), snapshotManager);

            return snapshotManager.Snapshots.FirstOrDefault(x => string.Equals(x.Title, title, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Creates a snapshot in the default category, adds it and saves the manager.
        /// </summary>
        public static async Task<ISnapshot> CreateSnapshotAndSaveAsync(this ISnapshotManager snapshotManager, string title, string category = null)
        {
            Argument.IsNotNull(nameof(snapshotManager), snapshotManager);

            var snapshot = await snapshotManager.CreateSnapshotAsync(title, category);
            snapshotManager.Add(snapshot);

            await snapshotManager.SaveAsync();

            return snapshot;
        }
    }
}
