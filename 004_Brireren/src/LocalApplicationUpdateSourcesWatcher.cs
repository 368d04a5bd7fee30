/*
 * Registers or clears local update sources for the automatic updater as volumes are attached or
 * removed. When a volume arrives, it first looks for a releases file under the Beta channel path.
 * If that file exists, every configured update channel whose name parses as a DeploymentChannel is
 * pointed at its path on that volume, and the channel service then applies the new set. When a
 * volume is removed, the channel service is reset with the same updates info. Both handlers log
 * errors instead of letting them escape.
 */
namespace Brireren
{
    using System;
    using System.Linq;
    using System.Management;
    using Catel;
    using Catel.Logging;
    using Brireren.Services;
    using Orc.FileSystem;
    using Orc.Squirrel;

    /// <summary>
    /// Service to find local application update sources while the application is starting.
    /// </summary>
    public class LocalApplicationUpdateSourcesWatcher : SystemVolumeChangeWatcherBase
    {
        #region Fields
        private static readonly ILog Log = LogManager.GetLogger(typeof(LocalApplicationUpdateSourcesWatcher));

        private readonly IAutomaticUpdatesChannelService _automaticUpdatesChannelService;
        private readonly IFileService _fileService;
        /// <summary>
        /// Read from the application info once at construction. It supplies both the channel list
        /// and the path layout used for every volume.
        /// </summary>
        private readonly AutomaticUpdatesInfo _updatesInfo;
        #endregion

        #region Constructors
        public LocalApplicationUpdateSourcesWatcher(IAutomaticUpdatesChannelService automaticUpdatesChannelService, ApplicationInfo applicationInfo, IFileService fileService)
        {
            Argument.IsNotNull(() => automaticUpdatesChannelService);
            Argument.IsNotNull(() => applicationInfo);
            Argument.IsNotNull(() => fileService);

            _automaticUpdatesChannelService = automaticUpdatesChannelService;
            _fileService = fileService;
            _updatesInfo = applicationInfo.AutomaticUpdates;
        }
        #endregion

        #region Methods
        protected override void OnVolumeArrival(object? context, ManagementBaseObject? newEvent, string volumeName)
        {
            try
            {
                Log.Info($"Detected drive {volumeName} searching for application updates...");
                SearchVolumeForLocalRepositories(volumeName);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        protected override void OnVolumeRemoval(object? context, ManagementBaseObject? newEvent, string volumeName)
        {
            try
            {
                // Reset takes no volume, so removing any volume resets the channels, whichever
                // drive they were set from.
                _automaticUpdatesChannelService.Reset(_updatesInfo);
                Log.Info($"Removed all update channels from {volumeName} volume, as it is no longer available");
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }

        }

        private void SearchVolumeForLocalRepositories(string root)
        {
            // Skips the volume and leaves the existing channels untouched when the releases file
            // is missing.
            if (!ValidateSource(root))
            {
                Log.Info($"RELEASES not found, cannot locate updates on {root}");
                return;
            }

            foreach (var updateChannel in _updatesInfo.UpdateChannels)
            {
                var deploymentChannelName = updateChannel.Name;
                // Channel names come from configuration. Enum.TryParse here is case-sensitive, so
                // a name that is not an exact DeploymentChannel member is logged and skipped while
                // the other channels are still set.
                if (Enum.TryParse(deploymentChannelName, out DeploymentChannel deploymentChannel))
                {
                    var updatesSourcePath = _updatesInfo.GetUpdatesSourcePath(root, deploymentChannelName);
                    // Each channel gets its own path under the volume root, keyed by the parsed
                    // enum value.
                    _automaticUpdatesChannelService[deploymentChannel] = updatesSourcePath; 
                }
                else
                {
                    Log.Warning($"Undefined deployment channel '{deploymentChannelName}'");
                }
            }

            // Called once after the loop, even if no channel name could be parsed.
            _automaticUpdatesChannelService.UpdateChannels(_updatesInfo);
        }

        private bool ValidateSource(string root)
        {
            // Only the Beta channel's path is probed. The text "releases" is appended directly,
            // with no separator, so the file lies inside that folder only when the returned path
            // ends in a separator.
            var releasesPath = _updatesInfo.GetUpdatesSourcePath(root, DeploymentChannel.Beta.ToString()) + "releases";
            return _fileService.Exists(releasesPath);
        }
        #endregion
    }
}
