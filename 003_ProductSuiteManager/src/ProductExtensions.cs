/*
 * Product-level helpers that fan out to each release channel. They load releases from the
 * product's deployment catalog, look up a channel by deployment channel, list updates, and decide
 * whether a repair action or installer support applies. Most of them validate the product and then
 * delegate to the ReleaseChannel extensions.
 */
using System;
using System.Collections.Generic;
using Catel;
using Catel.Data;
using Catel.Logging;
using Brireren;

namespace ProductSuiteManager
{
    internal static class ProductExtensions
    {
        #region Methods
        public static void InitializeFromCatalog(this Product product)
        {
            Argument.IsNotNull(() => product);

            // A product without a catalog is left unchanged. Otherwise every channel, installed or
            // not, has the catalog's releases merged in.
            var deploymentCatalog = product.DeploymentCatalog;
            if (deploymentCatalog is null)
            {
                return;
            }

            foreach (var channel in product.Channels)
            {
                channel.InitializeFromCatalog(deploymentCatalog);
            }
        }

        public static void SortReleases(this Product product)
        {
            Argument.IsNotNull(() => product);

            product.AlphaChannel.SortReleases();
            product.BetaChannel.SortReleases();
            product.StableChannel.SortReleases();
        }

        public static List<ReleaseInfo> GetAvailableUpdatesOnChannel(this Product product, DeploymentChannel channel)
        {
            Argument.IsNotNull(() => product);

            // When the product is not installed, the method returns a new empty list, never null.
            if (!product.IsInstalled)
            {
                return new List<ReleaseInfo>();
            }

            var releaseChannel = product.GetReleaseChannel(channel);
            return releaseChannel.GetAvailableUpdates();
        }

        public static ReleaseChannel GetReleaseChannel(this Product product, DeploymentChannel channel)
        {
            Argument.IsNotNull(() => product);

            // Only Alpha, Beta and Stable map to a channel. Any other DeploymentChannel value
            // throws ArgumentOutOfRangeException.
            switch (channel)
            {
                case DeploymentChannel.Alpha:
                    return product.AlphaChannel;

                case DeploymentChannel.Beta:
                    return product.BetaChannel;

                case DeploymentChannel.Stable:
                    return product.StableChannel;

                default:
                    throw new ArgumentOutOfRangeException(nameof(channel));
            }
        }

        public static IReleaseChannelAction? GetFixProductAction(this Product product)
        {
            Argument.IsNotNull(() => product);

            // A product with any validation warning or error gets a FixProductAction aimed at its
            // stable channel, whichever channel is installed. A product with neither gets null.
            if (product.ValidationContext.HasWarningsOrErrors())
            {
                return new FixProductAction
                {
                    ReleaseChannel = product.StableChannel
                };
            }

            return null;
        }

        public static bool SupportsInstaller(this Product product)
        {
            Argument.IsNotNull(() => product);

            // Be explicit for known products which aren't supported yet
            if (product.Abbreviation.EqualsAnyIgnoreCase("CTE", "LV", "ES"))
            {
                return false;
            }

            // Every other abbreviation, compared ignoring case, is treated as supported.
            return true;
        }
        #endregion
    }
}
