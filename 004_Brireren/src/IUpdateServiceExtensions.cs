/*
 * Lists the update channels to offer: all of them when the version names a channel other than
 * Stable or Beta, otherwise the list without Alpha, which may also change the service's current
 * channel.
 */
namespace Brireren
{
    using System.Collections.Generic;
    using System.Linq;
    using JetBrains.Annotations;
    using Orc.Squirrel;
    using Catel;

    public static class IUpdateServiceExtensions
    {
        public static List<UpdateChannel> GetUpdateChannelsForCurrentVersion(this IUpdateService updateService, string applicationVersion)
        {
            Argument.IsNotNull(() => updateService);
            Argument.IsNotNullOrWhitespace(() => applicationVersion);

            var channels = updateService.AvailableChannels.ToList();

            var matchingChannels = channels.Where(x => !string.Equals(x.Name, "Stable") && !string.Equals(x.Name, "Beta")).Select(x => x.Name);
            // For example, a version containing "alpha" in any case matches a channel named Alpha,
            // so Alpha stays visible.
            var channelSpecified = matchingChannels.Any(channel => applicationVersion.ContainsIgnoreCase(channel));
   
            if (channelSpecified)
            {
                return channels;
            }

            // Hide alpha channel by default
            var alphaChannel = channels.FirstOrDefault(x => string.Equals("Alpha", x.Name));
            if (alphaChannel is not null)
            {
                channels.Remove(alphaChannel);
                // If Alpha was current, the first remaining channel becomes current, or null when
                // no channel is left.
                updateService.CurrentChannel = string.Equals(alphaChannel.Name, updateService.CurrentChannel?.Name) ? channels.FirstOrDefault() : updateService.CurrentChannel;
            }

            return channels;
        }
    }
}
