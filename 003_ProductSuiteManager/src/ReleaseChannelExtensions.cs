/*
 * Builds each release channel's view of the deployment catalog and derives update information from
 * it. InitializeFromCatalog merges the catalog's targets and groups into the channel, collects the
 * releases published on that channel, and then sets IsUpdateAvailable.
 * GetUpdateToLatestVersionAction reads that flag and the same update list to build an installer or
 * Squirrel update action for the newest release.
 */
using System.Collections.Generic;
using System.Linq;
using Catel;
using Brireren;
using Brireren.Deployments;


namespace ProductSuiteManager
{
    internal static class ReleaseChannelExtensions
    {
        #region Methods
        public static void InitializeFromCatalog(this ReleaseChannel channel, DeploymentCatalog catalog)
        {
            foreach (var deploymentTarget in catalog.Targets)
            {
                // A target name this version does not know gives no target type: it is skipped.
                if (deploymentTarget.Target is null) continue;

                // Targets are matched by deployment target type and groups by name. Existing
                // entries are reused, and only missing ones are created.
                var releaseTarget = channel.ReleaseTargets.FirstOrDefault(x => x.DeploymentTargetType == deploymentTarget.Target);
                if (releaseTarget is null)
                {
                    releaseTarget = new ReleaseTarget(deploymentTarget.Target.Value);
                    channel.ReleaseTargets.Add(releaseTarget);
                }

                foreach (var deploymentGroup in deploymentTarget.Groups)
                {
                    var releaseGroup = releaseTarget.ReleaseGroups.FirstOrDefault(x => x.Name == deploymentGroup.Name);
                    if (releaseGroup is null)
                    {
                        releaseGroup = new ReleaseGroup
                        {
                            Name = deploymentGroup.Name
                        };
                        releaseTarget.ReleaseGroups.Add(releaseGroup);
                    }

                    // Groups are created even when they carry no releases for this channel, so a
                    // channel can end up with empty groups.
                    var deploymentChannel = deploymentGroup.Channels.FirstOrDefault(x => x.Channel == channel.Channel);
                    if (deploymentChannel is not null)
                    {
                        foreach (var deploymentRelease in deploymentChannel.Releases)
                        {
                            var release = new ReleaseInfo(releaseGroup, deploymentRelease, channel.Channel);
                            // Only releases that ReleaseInfo reports as valid are kept. They are
                            // appended without checking for ones already in the group.
                            if (release.IsValid)
                            {
                                releaseGroup.Releases.Add(release);
                            }
                        }
                    }
                }
            }

            // This is computed after every target has been merged because it reads the groups
            // filled above. Callers therefore see the flag only once the whole catalog has been
            // processed.
            channel.IsUpdateAvailable = channel.GetAvailableUpdates().Any();
        }

        public static List<ReleaseInfo> GetAvailableUpdates(this ReleaseChannel releaseChannel)
        {
            Argument.IsNotNull(() => releaseChannel);

            var results = new List<ReleaseInfo>();

            if (!releaseChannel.IsInstalled)
            {
                return results;
            }

            // Only the Squirrel target, matched by its name, is considered for updates.
            var releaseTarget = releaseChannel.ReleaseTargets.FirstOrDefault(x => x.Name == DeploymentTargetType.Squirrel.GetName());
            if (releaseTarget is null)
            {
                return results;
            }

            ReleaseGroup? releaseGroup = null;
            // A single group needs no choice. With several groups, the catalog decides which group
            // the installed version belongs to, and if it finds none the result is empty.
            if (releaseTarget.ReleaseGroups.Count == 1)
            {
                releaseGroup = releaseTarget.ReleaseGroups[0];
            }
            else
            {
                var deploymentGroupFromCatalog = releaseChannel.Product.DeploymentCatalog.GetCurrentDeploymentGroup(DeploymentTargetType.Squirrel, releaseChannel.InstalledVersion.ToString());
                if (deploymentGroupFromCatalog is not null)
                {
                    releaseGroup = releaseTarget.ReleaseGroups.FirstOrDefault(x => x.Name == deploymentGroupFromCatalog.Name);
                }
            }

            if (releaseGroup is null)
            {
                return results;
            }

            // Example: with 1.2.0 installed and group releases 1.1.0, 1.3.0 and 2.0.0, the result
            // is 2.0.0 then 1.3.0, newest first.
            results.AddRange(releaseGroup.Releases.Where(x => x.Version > releaseChannel.InstalledVersion).OrderByDescending(x => x.Version));
            return results;
        }

        public static void SortReleases(this ReleaseChannel releaseChannel)
        {
            Argument.IsNotNull(() => releaseChannel);
        }

        public static IReleaseChannelAction? GetUpdateToLatestVersionAction(this ReleaseChannel releaseChannel)
        {
            Argument.IsNotNull(() => releaseChannel);

            // This relies on InitializeFromCatalog having set IsUpdateAvailable, and then
            // recomputes the update list itself.
            if (!releaseChannel.IsInstalled || !releaseChannel.IsUpdateAvailable)
            {
                return null;
            }

            var releaseInfo = releaseChannel.GetAvailableUpdates().OrderByDescending(x => x.Version).FirstOrDefault();
            if (releaseInfo is null)
            {
                return null;
            }

            // The action type follows how the channel was installed. Any other InstallationType
            // yields null.
            if (releaseChannel.InstallationType == InstallationType.Installer)
            {
                return new UpdateUsingInstallerReleaseChannelAction
                {
                    ReleaseChannel = releaseChannel,
                    Version = releaseInfo.Version
                };
            }

            if (releaseChannel.InstallationType == InstallationType.Squirrel)
            {
                return new UpdateUsingSquirrelReleaseChannelAction
                {
                    ReleaseChannel = releaseChannel,
                    Version = releaseInfo.Version,
                    GroupName = releaseInfo.ReleaseGroup.Name
                };
            }

            return null;
        }

        public static bool SupportsSquirrel(this ReleaseChannel releaseChannel)
        {
            Argument.IsNotNull(() => releaseChannel);

            return true;
        }

        public static bool SupportsInnoSetup(this ReleaseChannel releaseChannel)
        {
            Argument.IsNotNull(() => releaseChannel);

            // Delegates to the product-level SupportsInstaller check, so every channel of a
            // product gets the same answer.
            return releaseChannel.Product.SupportsInstaller();
        }
        #endregion
    }
}
