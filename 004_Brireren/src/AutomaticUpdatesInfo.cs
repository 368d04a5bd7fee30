/*
 * Holds the settings for automatic updates: the app name, the update channels, a default channel,
 * whether updating is on by default and whether updates are grouped. The parameterless constructor
 * sets the defaults and then reads the app name from the entry assembly. The service-taking
 * constructor then passes the instance to the channel service and picks the first channel as the
 * default.
 */
namespace Brireren
{
    using System.Collections.Generic;
    using System.Linq;
    using Orc.Squirrel;
    using Catel;
    using Catel.Reflection;
    using Services;

    public class AutomaticUpdatesInfo
    {
        public AutomaticUpdatesInfo()
        {
            UpdateChannels = new List<UpdateChannel>();
            CheckForUpdatesDefaultValue = true;

            var appName = AssemblyHelper.GetEntryAssembly().GetName().Name;
            if (!string.IsNullOrWhiteSpace(appName))
            {
                AppName = appName.ToLower();
                // AppName is already lowercase here, so grouping is on when the name contains
                // either of the two fixed fragments.
                AreUpdatesGrouped = AppName.ContainsIgnoreCase("chameleon") || AppName.ContainsIgnoreCase("brireren.ui.example");
            }
        }

        /// <summary>
        /// Chains to the parameterless constructor, so AppName and the empty channel list exist
        /// before the check below.
        /// </summary>
        public AutomaticUpdatesInfo(IAutomaticUpdatesChannelService automaticUpdatesChannelService) : this()
        {
            if (string.IsNullOrEmpty(AppName))
            {
                // When the entry assembly has no usable name, the service is never called and
                // DefaultChannel stays null.
                return;
            }

            automaticUpdatesChannelService.UpdateChannels(this);

            // This is null when the list is still empty after the service call.
            DefaultChannel = UpdateChannels.FirstOrDefault();
        }

        public string AppName { get; private set; }

        public List<UpdateChannel> UpdateChannels { get; private set; }
        public UpdateChannel DefaultChannel { get; set; }
        public bool CheckForUpdatesDefaultValue { get; private set; }

        public bool AreUpdatesGrouped { get; set; }
    }
}
