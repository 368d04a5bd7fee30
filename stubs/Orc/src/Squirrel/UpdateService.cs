// Stand-in for Orc.Squirrel's update service, written for this project; holds only the members the project calls.
// No installer or update server is rebuilt: the update system counts as available only when the
// installer's Update.exe sits beside the application folder, and checking never finds an update;
// it says so in the log and contacts no server. The check-for-updates switch and the name of the current channel are kept
// in the roaming configuration (keys containing "Updates", which the project's update synchronizer and status watch);
// Initialize takes the stored ones, falling back to the defaults it is given.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Catel;
using Catel.Configuration;
using Catel.Logging;
using Catel.Reflection;

namespace Orc.Squirrel
{
    public class UpdateService : IUpdateService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(UpdateService));

        private const string CheckForUpdatesKey = "AutomaticUpdates.CheckForUpdates";
        private const string ChannelKey = "AutomaticUpdates.Channel";

        private readonly IConfigurationService _configurationService;
        private readonly List<UpdateChannel> _availableChannels = new List<UpdateChannel>();

        private UpdateChannel _currentChannel;
        private bool _checkForUpdates;

        public UpdateService(IConfigurationService configurationService)
        {
            Argument.IsNotNull(nameof(configurationService), configurationService);

            _configurationService = configurationService;
        }

        public IEnumerable<UpdateChannel> AvailableChannels => _availableChannels;

        public UpdateChannel CurrentChannel
        {
            get => _currentChannel;
            set
            {
                _currentChannel = value;
                _configurationService.SetRoamingValue(ChannelKey, value?.Name ?? string.Empty);
            }
        }

        public bool CheckForUpdates
        {
            get => _checkForUpdates;
            set
            {
                _checkForUpdates = value;
                _configurationService.SetRoamingValue(CheckForUpdatesKey, value);
            }
        }

        public bool IsUpdateSystemAvailable => File.Exists(GetUpdateExecutable());

        public bool IsUpdatedInstalled { get; private set; }

        public event EventHandler<SquirrelEventArgs> UpdateInstalling;

        public event EventHandler<SquirrelEventArgs> UpdateInstalled;

        public event EventHandler<SquirrelProgressEventArgs> UpdateProgress;

        public void Initialize(IEnumerable<UpdateChannel> availableChannels, UpdateChannel defaultChannel, bool defaultCheckForUpdatesValue)
        {
            _availableChannels.Clear();
            _availableChannels.AddRange(availableChannels);

            var storedChannelName = _configurationService.GetRoamingValue(ChannelKey, string.Empty);
            _currentChannel = _availableChannels.FirstOrDefault(x => string.Equals(x.Name, storedChannelName, StringComparison.Ordinal))
                ?? defaultChannel ?? _availableChannels.FirstOrDefault();
            _checkForUpdates = _configurationService.GetRoamingValue(CheckForUpdatesKey, defaultCheckForUpdatesValue);
        }

        public Task<SquirrelResult> CheckForUpdatesAsync(SquirrelContext context)
        {
            Log.Info("Checking for updates on channel '{0}': no update server is available here, no update found", CurrentChannel?.Name);

            return Task.FromResult(CreateNoUpdateResult());
        }

        public Task<SquirrelResult> InstallAvailableUpdatesAsync(SquirrelContext context)
        {
            Log.Info("Installing updates on channel '{0}': no update server is available here, nothing installed", CurrentChannel?.Name);

            return Task.FromResult(CreateNoUpdateResult());
        }

        private static SquirrelResult CreateNoUpdateResult()
        {
            var version = AssemblyHelper.GetEntryAssembly()?.GetName().Version?.ToString();
            return new SquirrelResult
            {
                IsUpdateInstalledOrAvailable = false,
                CurrentVersion = version,
                NewVersion = version
            };
        }

        private static string GetUpdateExecutable()
        {
            var directory = AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            return Path.Combine(Path.GetDirectoryName(directory) ?? directory, "Update.exe");
        }
    }
}
