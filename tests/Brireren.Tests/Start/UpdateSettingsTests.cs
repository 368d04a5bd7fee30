using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Brireren.Services;
using Catel.Configuration;
using Catel.IoC;
using Orc.Squirrel;
using Xunit;

namespace Brireren.Tests.Start
{
    /// <summary>
    /// The welcome wizard's updates page and the support settings give the user's choices to the update service the program
    /// registers; a later run initializes a new one from the application info's channels and defaults (as 006's
    /// InitializeUpdates does). The user's roaming folder (XDG_CONFIG_HOME, which .NET reads for it on Linux) is a temp folder.
    /// </summary>
    public class UpdateSettingsTests : IDisposable
    {
        private readonly string _previousConfigHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        private readonly string _configHome = Program.NewProjectFolder();

        public UpdateSettingsTests()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _configHome);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _previousConfigHome);
            StartRun();
            Directory.Delete(_configHome, true);
        }

        [Fact]
        public async Task TheUpdateChoicesComeBackAtTheNextStart()
        {
            StartRun();
            await Program.StartAsync();
            var updates = new AutomaticUpdatesInfo(ServiceLocator.Default.ResolveType<IAutomaticUpdatesChannelService>());
            var updateService = InitializeUpdates(updates);
            updateService.CheckForUpdates = !updates.CheckForUpdatesDefaultValue;
            updateService.CurrentChannel = updates.UpdateChannels.Last();

            StartRun();
            updateService = InitializeUpdates(updates);

            Assert.Equal(!updates.CheckForUpdatesDefaultValue, updateService.CheckForUpdates);
            Assert.Equal(updates.UpdateChannels.Last().Name, updateService.CurrentChannel.Name);
            Assert.NotEqual(updates.DefaultChannel.Name, updateService.CurrentChannel.Name);
        }

        /// <summary>
        /// A new run of the program: the configuration service its start registers first, and a new update service.
        /// </summary>
        private static void StartRun()
        {
            ServiceLocator.Default.RegisterType<IConfigurationService, ConfigurationService>();
            ServiceLocator.Default.RegisterType<IUpdateService, UpdateService>();
        }

        private static IUpdateService InitializeUpdates(AutomaticUpdatesInfo updates)
        {
            var updateService = ServiceLocator.Default.ResolveType<IUpdateService>();
            updateService.Initialize(updates.UpdateChannels, updates.DefaultChannel, updates.CheckForUpdatesDefaultValue);
            return updateService;
        }
    }
}
