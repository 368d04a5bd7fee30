/*
 * Tests that automatic snapshots are trimmed while manual ones are kept. It also checks that the
 * kept set survives a save to the project's snapshots folder and a load by a newly resolved
 * manager. The constructor registers the app's storage service and the snapshot manager with the
 * service locator.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Brireren.Services;
using Brireren.Snapshots;
using Catel.IoC;
using Orc.Snapshots;
using Xunit;

namespace Brireren.Tests.Apps
{
    public class SnapshotTests : AppsTest
    {
        public SnapshotTests()
        {
            ServiceLocator.Default.RegisterType<ISnapshotStorageService, Brireren.Services.SnapshotStorageService>();
            ServiceLocator.Default.RegisterType<ISnapshotManager, SnapshotManager>();
        }

        [Fact]
        public async Task SixNewestAutomaticSnapshotsAreKeptWithTheManualOnesInTheProjectsFolder()
        {
            var project = await LoadProjectAsync("Demo");
            var snapshotManager = Resolve<ISnapshotManager>();
            // The watcher is not kept in a variable. The asserts expect it to trim the manager's
            // automatic snapshots as they are added.
            new TrimAutomaticSnapshotsWatcher(snapshotManager);

            var start = DateTime.Now;
            snapshotManager.Add(new Snapshot { Title = "Before import", Category = "Manual", Created = start });
            for (var i = 1; i <= 8; i++)
            {
                snapshotManager.Add(new Snapshot { Title = $"Auto {i}", Category = "Automatic", Created = start.AddMinutes(i) });
            }

            // Of the eight automatic snapshots, the two oldest, Auto 1 and Auto 2, are dropped.
            // That leaves the six newest after the one manual snapshot, seven in all.
            var expected = new[] { "Before import", "Auto 3", "Auto 4", "Auto 5", "Auto 6", "Auto 7", "Auto 8" };
            Assert.Equal(expected, snapshotManager.Snapshots.Select(x => x.Title));

            await snapshotManager.SaveAsync();
            var snapshotsDirectory = Resolve<IProjectSettingLocationService>().GetSnapshotsDirectory(project);
            // One file for each of the seven kept snapshots.
            Assert.Equal(7, Directory.GetFiles(snapshotsDirectory).Length);

            // Registering the type again makes Resolve return a new manager, so the titles below
            // come from LoadAsync.
            ServiceLocator.Default.RegisterType<ISnapshotManager, SnapshotManager>();
            snapshotManager = Resolve<ISnapshotManager>();
            await snapshotManager.LoadAsync();
            Assert.Equal(expected, snapshotManager.Snapshots.Select(x => x.Title));
        }
    }
}
