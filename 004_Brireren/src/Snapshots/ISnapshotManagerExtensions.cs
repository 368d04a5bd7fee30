/*
 * Builds snapshots in the "Automatic" category, which the trim and clear watchers match on, and
 * puts the current time in each title so repeated titles stay distinct. The second method also
 * registers and persists the snapshot it builds.
 */
using System;
using System.Threading.Tasks;
using Orc.Snapshots;
using Catel;

namespace Brireren.Snapshots
{
    public static class ISnapshotManagerExtensions
    {
        #region Methods
        public static Task<ISnapshot> CreateAutomaticSnapshotAsync(this ISnapshotManager snapshotManager, string title)
        {
            Argument.IsNotNull(() => snapshotManager);
            Argument.IsNotNullOrWhitespace(() => title);

            var now = FastDateTime.Now;
            // For the title "Save" at 14:05:09 this gives "[14:05:09 <short date>] Save ",
            // trailing space included.
            var categoryTitle = $"[{now.ToString("HH:mm:ss")} {now.ToShortDateString()}] {title} ";
            return snapshotManager.CreateSnapshotAsync(categoryTitle, "Automatic");
        }

        public static async Task<ISnapshot> CreateAutomaticSnapshotAndSaveAsync(this ISnapshotManager snapshotManager, string title)
        {
            Argument.IsNotNull(() => snapshotManager);
            Argument.IsNotNullOrWhitespace(() => title);

            var snapshot = await snapshotManager.CreateAutomaticSnapshotAsync(title);
            // Creating a snapshot does not list it in the manager; Add registers it and SaveAsync
            // then writes the manager's state.
            snapshotManager.Add(snapshot);

            await snapshotManager.SaveAsync();

            return snapshot;
        }
        #endregion
    }
}
