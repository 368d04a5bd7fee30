/*
 * Checks two parts of the shell after Program.StartAsync. The first is which artifacts the support
 * package service writes, with and without the workspaces export. The second is that a tab added
 * after the start already has a snapshot manager under its scope. Both tests act on the shared
 * default service locator that the start fills.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using Catel.IoC;
using Catel.Services;
using Orc.Snapshots;
using Orc.SupportPackage;
using Xunit;
using ApplicationDataTarget = Catel.IO.ApplicationDataTarget;

namespace Brireren.Tests.Start
{
    /// <summary>
    /// Parts of the shell as the start sets them up: the support package and the scope of a newly added tab.
    /// </summary>
    public class ShellPartsTests
    {
        private static IServiceLocator ServiceLocator => Catel.IoC.ServiceLocator.Default;

        [Fact]
        public async Task TheSupportPackageHoldsTheExportedWorkspacesUnlessTheUserLeavesThemOut()
        {
            await Program.StartAsync();
            // Removes any workspaces.zip left in the roaming data folder by earlier runs, so the
            // entry checked below has to come from this package run.
            File.Delete(Path.Combine(ServiceLocator.ResolveType<IAppDataService>().GetApplicationDataDirectory(ApplicationDataTarget.UserRoaming), "workspaces.zip"));
            var service = TypeFactory.Default.CreateInstance<SupportPackageService>();
            var artifacts = service.GetSupportPackageFileSystemArtifacts();
            // A fresh temporary folder keeps the package apart from other tests; the second
            // package is written to the same path.
            var package = Path.Combine(Program.NewProjectFolder(), "support.zip");

            Assert.True(await service.CreateSupportPackageAsync(package, artifacts));
            using (var archive = ZipFile.OpenRead(package))
            {
                Assert.Contains(archive.Entries, x => x.FullName == "appdata/workspaces.zip");
            }

            // Leaving out the Workspaces artifact must drop its zip from the archive; the check
            // matches on the file name in any folder of the archive.
            artifacts.Single(x => x.Title == "Workspaces").IncludeInSupportPackage = false;
            Assert.True(await service.CreateSupportPackageAsync(package, artifacts));
            using (var archive = ZipFile.OpenRead(package))
            {
                Assert.DoesNotContain(archive.Entries, x => x.Name == "workspaces.zip");
            }
        }

        [Fact]
        public async Task ATabAddedAfterTheStartCanResolveItsScopesSnapshotManagerAtOnce()
        {
            var ui = await Program.StartAsync();

            // The tab service selects a tab right after TabAdded, and the snapshots ribbon then resolves the scope's manager.
            ui.Add(new TabItem(null) { Title = "Parts", Scope = "Parts" });

            // The scope must resolve to the very same snapshot manager instance as the unnamed
            // registration.
            Assert.Same(ServiceLocator.ResolveType<ISnapshotManager>(), ServiceLocator.ResolveType<ISnapshotManager>("Parts"));
        }
    }
}
