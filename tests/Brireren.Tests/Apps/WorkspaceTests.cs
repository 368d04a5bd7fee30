/*
 * Tests the zip workspaces service on its own, and the loading of a project's filter schemes.
 * ExportAsync writes two schemes, the project's Orders workspace and a Mine workspace in the
 * roaming Shared folder. It then exports these with only the named ones selected. The import tests
 * read the package back with chosen selections and check which files are written and which are
 * left alone. The last test checks that schemes from the project's own filters file join the
 * user's schemes while a project loads, and are left out when those schemes are saved.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Brireren.Models;
using Brireren.ProjectManagement;
using Brireren.Services;
using Catel.IoC;
using Orc.FilterBuilder;
using Orc.ProjectManagement;
using Xunit;
using ApplicationDataTarget = Catel.IO.ApplicationDataTarget;

namespace Brireren.Tests.Apps
{
    public class WorkspaceTests : AppsTest
    {
        private const string OrdersWorkspace = "<Workspace><Title>Orders</Title></Workspace>";

        public WorkspaceTests()
        {
            ServiceLocator.Default.RegisterType<IZipWorkspacesService, ZipWorkspacesService>();
        }

        /// <summary>
        /// Wraps the given schemes in a FilterSchemes, keeping their order. A call with no
        /// arguments gives an empty set.
        /// </summary>
        private static FilterSchemes Schemes(params FilterScheme[] schemes)
        {
            var filterSchemes = new FilterSchemes();
            foreach (var scheme in schemes)
            {
                filterSchemes.Schemes.Add(scheme);
            }

            return filterSchemes;
        }

        /// <summary>
        /// Exports the project's filter schemes file and Orders workspace, with the schemes and workspaces named selected.
        /// </summary>
        private async Task<(string FiltersFile, string WorkspaceFile, string Package)> ExportAsync(IProject project, params string[] selected)
        {
            var locations = Resolve<IProjectSettingLocationService>();
            var filtersFile = locations.GetFilterSchemesFile(project);
            var schemes = new[] { new FilterScheme(typeof(object), "Open orders"), new FilterScheme(typeof(object), "Late") };
            await Resolve<IFilterSerializationService>().SaveFiltersAsync(filtersFile, Schemes(schemes));
            var workspaceFile = Write(Path.Combine(locations.GetWorkspacesDirectory(project), "Orders.xml"), OrdersWorkspace);
            // A workspace outside the project's folder, in roaming application data, used to check
            // how such paths are stored in the archive.
            var sharedWorkspaceFile = Write(Path.Combine(GetApplicationDataDirectory(ApplicationDataTarget.UserRoaming), "Shared", "Mine.xml"), "<Workspace><Title>Mine</Title></Workspace>");

            var info = new WorkspaceSerializationInfo();
            // Both schemes point at the same filters file, and IsSelected decides which of them
            // are exported.
            info.Filters.AddRange(schemes.Select(x => new FilterInfo(x.Title, x, filtersFile) { IsSelected = selected.Contains(x.Title) }));
            info.Workspaces.Add(new WorkspaceInfo("Orders", workspaceFile) { IsSelected = selected.Contains("Orders") });
            info.Workspaces.Add(new WorkspaceInfo("Mine", sharedWorkspaceFile) { IsSelected = selected.Contains("Mine") });

            var package = Path.Combine(Root, "workspaces.zip");
            await Resolve<IZipWorkspacesService>().ExportAsync(package, info);
            return (filtersFile, workspaceFile, package);
        }

        [Fact]
        public async Task SelectedFiltersAndWorkspacesAreExportedToAZipAndImportedBack()
        {
            var project = await LoadProjectAsync("Demo");
            // All three are selected. The project's two files are then deleted, so the import must
            // write them anew.
            var (filtersFile, workspaceFile, package) = await ExportAsync(project, "Open orders", "Orders", "Mine");
            File.Delete(filtersFile);
            File.Delete(workspaceFile);

            var service = Resolve<IZipWorkspacesService>();
            var info = await service.ImportMetadataAsync(package);
            // Only Open orders was selected, so the package lists one filter even though the file
            // held two.
            Assert.Equal("Open orders", Assert.Single(info.Filters).Title);
            // Workspaces outside the project's folder keep the "workspaces" root in the archive.
            Assert.Equal(2, info.Workspaces.Count);
            Assert.Equal("workspaces/Shared/Mine.xml", info.Workspaces.Single(x => x.Title == "Mine").FileName);

            // Only the filter and Orders are marked for import. Mine is left as it was read from
            // the package.
            info.Filters[0].IsSelected = true;
            info.Workspaces.Single(x => x.Title == "Orders").IsSelected = true;
            await service.ImportAsync(package, info);

            Assert.Equal("Open orders", Assert.Single((await Resolve<IFilterSerializationService>().LoadFiltersAsync(filtersFile)).Schemes).Title);
            Assert.Equal(OrdersWorkspace, File.ReadAllText(workspaceFile));
        }

        [Fact]
        public async Task ImportKeepsExistingFiltersAndWorkspacesUnlessOverwriteIsChosen()
        {
            var project = await LoadProjectAsync("Demo");
            var (filtersFile, workspaceFile, package) = await ExportAsync(project, "Open orders", "Orders");
            var filters = Resolve<IFilterSerializationService>();
            // Replaces the filters file with string-typed schemes, one of which shares the title
            // Open orders. The target type then shows whether an import replaced it.
            await filters.SaveFiltersAsync(filtersFile, Schemes(new FilterScheme(typeof(string), "Open orders"), new FilterScheme(typeof(string), "Mine")));
            File.WriteAllText(workspaceFile, "<Workspace><Title>Orders</Title><Changed /></Workspace>");

            var service = Resolve<IZipWorkspacesService>();
            var info = await service.ImportMetadataAsync(package);
            info.Filters.ForEach(x => x.IsSelected = true);
            info.Workspaces.ForEach(x => x.IsSelected = true);
            await service.ImportAsync(package, info);
            // Without overwrite, the existing Open orders keeps its string type and the workspace
            // keeps its change.
            Assert.Equal(new[] { typeof(string), typeof(string) }, (await filters.LoadFiltersAsync(filtersFile)).Schemes.Select(x => x.TargetType));
            Assert.Contains("Changed", File.ReadAllText(workspaceFile));

            info.OverwriteExistingFiles = true;
            await service.ImportAsync(package, info);
            var schemes = (await filters.LoadFiltersAsync(filtersFile)).Schemes;
            // With overwrite, the imported Open orders (object) replaces the existing one with the
            // same title, and Mine stays. Sorting makes the check independent of order.
            Assert.Equal(new[] { "Mine/System.String", "Open orders/System.Object" }, schemes.Select(x => $"{x.Title}/{x.TargetType}").OrderBy(x => x));
            Assert.Equal(OrdersWorkspace, File.ReadAllText(workspaceFile));
        }

        [Fact]
        public async Task FilterSchemesOfTheProjectAreAddedReadOnlyWhileLoadingAndNotSavedWithTheOthers()
        {
            // Creates the project folder so that its settings, and from them the project's filters
            // file path, can be found before the project loads.
            var location = Directory.CreateDirectory(Path.Combine(Root, "Demo")).FullName;
            var settings = await Resolve<IProjectSettingsSerializationService>().LoadProjectSettingsForLocationAsync(location);
            var projectFiltersFile = Resolve<IProjectSettingLocationService>().GetFilterSchemesFile(settings);
            Directory.CreateDirectory(Path.GetDirectoryName(projectFiltersFile));
            var filters = Resolve<IFilterSerializationService>();
            await filters.SaveFiltersAsync(projectFiltersFile, Schemes(new FilterScheme(typeof(object), "Shared")));
            var filtersFile = Path.Combine(Root, "filters.xml");
            await filters.SaveFiltersAsync(filtersFile, Schemes(new FilterScheme(typeof(object), "Mine")));

            FilterSchemes loaded = null;
            // The handler loads the user's filters while the project loads. The asserts expect the
            // project's schemes to be added during that load.
            Resolve<IProjectManager>().ProjectLoadedAsync += async (sender, e) => loaded = await filters.LoadFiltersAsync(filtersFile);
            await LoadProjectAsync("Demo");

            Assert.Equal(new[] { "Mine", "Shared" }, loaded.Schemes.Select(x => x.Title));
            var shared = loaded.Schemes[1];
            // The project scheme is expected in the Project group, read-only and not deletable.
            Assert.True(shared.FilterGroup == "Project" && shared.IsReadOnly && !shared.CanDelete);

            // Saving the merged set writes back only Mine, as the reload shows.
            await filters.SaveFiltersAsync(filtersFile, loaded);
            Assert.Equal("Mine", Assert.Single((await filters.LoadFiltersAsync(filtersFile)).Schemes).Title);
        }
    }
}
