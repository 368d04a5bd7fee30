/*
 * Builds the list of update channels that the updater offers, from a URI template kept for each
 * channel in a dictionary. The dictionary starts from GetDefaultUris and can be changed one
 * channel at a time through the indexer. UpdateChannels then clears the given info's channel list
 * and refills it from the current templates. Reset throws away any changes and rebuilds the list.
 * Subclasses can replace the templates, the list of channels or how a single channel is built.
 */
namespace Brireren.Services
{
    using System;
    using System.Collections.Generic;
    using Catel.Logging;
    using Catel.Reflection;
    using Orc.Squirrel;

    public class AutomaticUpdatesChannelService : IAutomaticUpdatesChannelService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(AutomaticUpdatesChannelService));

        /// <summary>
        /// Maps each channel to a URI template whose {0} receives the application name; the
        /// constructor and Reset replace the whole dictionary.
        /// </summary>
        private Dictionary<DeploymentChannel, string> _updateUriDictionary = new Dictionary<DeploymentChannel, string>();

        /// <summary>
        /// A read returns null for a channel that has no template. A write adds or replaces the
        /// template, but the info only shows it after the next UpdateChannels call.
        /// </summary>
        public string this[DeploymentChannel channel]
        {
            get
            {
                if (_updateUriDictionary.TryGetValue(channel, out var uri))
                {
                    return uri;
                }

                return null;
            }

            set { _updateUriDictionary[channel] = value; }
        }

        public AutomaticUpdatesChannelService()
        {
            _updateUriDictionary = GetDefaultUris();
        }

        public virtual void UpdateChannels(AutomaticUpdatesInfo updatesInfo)
        {
            // The list is cleared first so repeated calls don't add duplicates. Channels are then
            // added in the order Stable, Beta, Alpha, and a channel without a template is left
            // out.
            updatesInfo.UpdateChannels.Clear();

            var appName = updatesInfo.AppName;

            var updateChannel = CreateUpdateChannel(updatesInfo, DeploymentChannel.Stable, appName);
            if (updateChannel is not null)
            {
                updateChannel.Description = "Stable versions are well tested versions. When using this software in a production scenario, this is the recommended channel.";
                updatesInfo.UpdateChannels.Add(updateChannel);
            }

            updateChannel = CreateUpdateChannel(updatesInfo, DeploymentChannel.Beta, appName);
            if (updateChannel is not null)
            {
                updateChannel.Description = "Beta versions are versions that are feature complete, but might contain bugs. The software is currently in the final stage of being tested and assumed stable.";
                updatesInfo.UpdateChannels.Add(updateChannel);
            }

            updateChannel = CreateUpdateChannel(updatesInfo, DeploymentChannel.Alpha, appName);
            if (updateChannel is not null)
            {
                updateChannel.Description = "Alpha versions are unstable versions, might even be broken. Use with caution and only if you want the latest features that are being developed right now.";
                updatesInfo.UpdateChannels.Add(updateChannel);
            }
        }

        public void Reset(AutomaticUpdatesInfo updatesInfo)
        {
            _updateUriDictionary = GetDefaultUris();

            UpdateChannels(updatesInfo);
        }

        protected virtual Dictionary<DeploymentChannel, string> GetDefaultUris()
        {
            return new Dictionary<DeploymentChannel, string>
            {
                { DeploymentChannel.Stable, "https://downloads.example/{0}/stable" },
                { DeploymentChannel.Beta, "https://downloads.example/{0}/beta" },
                { DeploymentChannel.Alpha, "https://downloads.example/{0}/alpha" }
            };
        }

        protected virtual UpdateChannel CreateUpdateChannel(AutomaticUpdatesInfo updatesInfo, DeploymentChannel deploymentChannel, string appName)
        {
            if (_updateUriDictionary.TryGetValue(deploymentChannel, out var uri))
            {
                var appNameWithVersion = appName;
                // Grouped updates put the entry assembly's major version into the path, or 1 when
                // no version is known: for app name Brireren and version 3.x, {0} becomes Brireren/3.
                if (updatesInfo.AreUpdatesGrouped)
                {
                    var majorVersion = AssemblyHelper.GetEntryAssembly().GetName().Version?.Major ?? 1;
                    appNameWithVersion += $"/{majorVersion}";
                }
                return new UpdateChannel(deploymentChannel.ToString(), string.Format(uri, appNameWithVersion));
            }

            Log.Error($"Failed to create UpdateChannel. Failed to get 'uri' for '{deploymentChannel}' channel");

            return null;
        }
    }
}
