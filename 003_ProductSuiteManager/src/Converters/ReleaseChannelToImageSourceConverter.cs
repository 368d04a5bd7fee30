/*
 * Turns a release channel into the path of its channel icon. The path comes from a static table
 * built once for the alpha, beta and stable deployment channels, and a null channel gives null.
 */
namespace ProductSuiteManager.Converters
{
    using System;
    using System.Collections.Generic;
    using Catel.MVVM.Converters;
    using Brireren;

    public class ReleaseChannelToImageSourceConverter : ValueConverterBase<ReleaseChannel>
    {
        private static readonly Dictionary<DeploymentChannel, string> CachedChannels;

        static ReleaseChannelToImageSourceConverter()
        {
            CachedChannels = new Dictionary<DeploymentChannel, string>();
            CachedChannels[DeploymentChannel.Alpha] = "/Resources/Images/ChannelAlpha.png";
            CachedChannels[DeploymentChannel.Beta] = "/Resources/Images/ChannelBeta.png";
            CachedChannels[DeploymentChannel.Stable] = "/Resources/Images/ChannelStable.png";
        }

        protected override object Convert(ReleaseChannel value, Type targetType, object parameter)
        {
            if (value is null)
            {
                return null;
            }

            // Only the three keys added in the static constructor exist, so the indexer throws
            // KeyNotFoundException for any other DeploymentChannel value.
            return CachedChannels[value.Channel];
        }
    }
}
