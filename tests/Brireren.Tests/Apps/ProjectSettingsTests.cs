/*
 * Checks where per-project settings are kept and how a project's own settings file changes what is
 * read. Settings land in a settings.xml inside a folder named after the project, under the roaming
 * application data "projects" folder. A numbered suffix is added when that folder name is taken.
 * Re-registering the services acts as a new run that must read the settings back. The last test
 * loads a project whose projectsettings.xml overrides configuration values and maps a folder and a
 * file elsewhere.
 */
using System.IO;
using System.Threading.Tasks;
using System.Xml.Linq;
using Brireren.Services;
using Catel.Configuration;
using Xunit;

namespace Brireren.Tests.Apps
{
    public class ProjectSettingsTests : AppsTest
    {
        [Fact]
        public async Task SettingsAreStoredPerProjectAndReadBackInANewRun()
        {
            var alpha = Path.Combine(Root, "work", "Alpha");
            var otherAlpha = Path.Combine(Root, "home", "Alpha");
            var service = Resolve<IProjectSettingsService>();
            await service.SetValueAsync(alpha, "Grid.PageSize", 25);
            // Same project name in another folder, so it gets its own folder, Alpha_1 rather than
            // Alpha.
            await service.SetValueAsync(otherAlpha, "Grid.PageSize", 50);

            var projects = Path.Combine(GetApplicationDataDirectory(Catel.IO.ApplicationDataTarget.UserRoaming), "projects");
            Assert.Equal("25", XDocument.Load(Path.Combine(projects, "Alpha", "settings.xml")).Root.Element("Grid.PageSize").Value);
            Assert.Equal("50", XDocument.Load(Path.Combine(projects, "Alpha_1", "settings.xml")).Root.Element("Grid.PageSize").Value);

            // Fresh services, so the values below come from the files, not from memory; 10 is only
            // the fallback.
            RegisterServices();
            service = Resolve<IProjectSettingsService>();
            Assert.Equal(25, await service.GetValueAsync(alpha, "Grid.PageSize", 10));
            Assert.Equal(50, await service.GetValueAsync(otherAlpha, "Grid.PageSize", 10));

            var beta = Path.Combine(Root, "work", "Beta");
            // Written by hand: the element name is the key "Grid Filter" with its space in XML
            // name encoding, which a read by the plain key must find.
            Write(Path.Combine(projects, "Beta", "settings.xml"), "<ProjectSettings><Grid_x0020_Filter>open</Grid_x0020_Filter></ProjectSettings>");
            Assert.Equal("open", await service.GetValueAsync(beta, "Grid Filter", string.Empty));
        }

        [Fact]
        public void ProjectsWhoseNamesDifferOnlyInCaseGetSeparateSettingsFolders()
        {
            var locations = Resolve<IProjectSettingLocationService>();
            // First asks for a folder for lowercase "alpha"; the next project's name differs only
            // in case and must not share that folder.
            locations.GetFileSpecificDataDirectory(Path.Combine(Root, "work", "alpha"));

            Assert.Equal("Alpha_1", Path.GetFileName(locations.GetFileSpecificDataDirectory(Path.Combine(Root, "home", "Alpha"))));
        }

        [Fact]
        public async Task ProjectIsReadWithTheOverridesAndMappingsOfItsProjectSettingsFile()
        {
            Write("Demo/projectsettings.xml", @"<ProjectSettings>
  <Configuration><PageSize>40</PageSize></Configuration>
  <Mappings>
    <DirectoryMapping from="".\data"" to=""./../shared"" />
    <FileMapping from=""orders.csv"" to=""orders-2024.csv"" />
  </Mappings>
</ProjectSettings>");
            Resolve<IConfigurationService>().SetRoamingValue("Theme", "Dark");

            var project = await LoadProjectAsync("Demo");

            var configuration = project.Settings.Configuration;
            // The key is asked for in lower case and still finds PageSize, while Theme, absent
            // from the file, comes from the roaming value.
            Assert.Equal(40, configuration.GetConfigurationValue(ConfigurationContainer.Roaming, "pagesize", 10));
            Assert.Equal("Dark", configuration.GetConfigurationValue(ConfigurationContainer.Roaming, "Theme", "Light"));

            // "./" starts the mapping's target and is left alone inside "../".
            var expected = (project.Location + "/../shared/orders-2024.csv").Replace('/', '\\');
            // "./data/orders.csv" matches the ".\data" mapping despite the other separator, the
            // folder becomes "../shared" and the file name is swapped. The ".." is not collapsed,
            // and every separator becomes a backslash.
            Assert.Equal(expected, project.Settings.Mappings.Resolve("./data/orders.csv"));
        }
    }
}
