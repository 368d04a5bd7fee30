/*
 * Builds the tree of actions offered for a product. A product whose validation reports warnings or
 * errors gets only a fix action on its stable channel. Otherwise each channel, in descending
 * channel order, contributes a group holding that channel's own actions, and channels with none
 * are left out. A channel installed via an installer offers one update per distinct newer version
 * plus uninstall. A Squirrel installation offers one update per acceptable release group plus
 * uninstall. A channel that is not installed offers install choices from its Browser and InnoSetup
 * targets.
 */
namespace ProductSuiteManager.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Catel;
    using Catel.Logging;
    using Brireren.Deployments;
    using SemVersion;

    public class ActionService : IActionService
    {
        #region Fields
        private static readonly ILog Log = LogManager.GetLogger(typeof(ActionService));
        #endregion

        #region IActionService Members
        public List<IReleaseChannelAction> GetAvailableActions(Product product)
        {
            Argument.IsNotNull(() => product);

            var releaseChannelActions = new List<IReleaseChannelAction>();

            // When this branch is taken, no channel is examined.
            if (product.ValidationContext.HasWarningsOrErrors())
            {
                releaseChannelActions.Add(new FixProductAction
                {
                    ReleaseChannel = product.StableChannel
                });

                // There's no point in checking the channels since the build is most probably broken
                return releaseChannelActions;
            }

            // Each channel group is named after its channel value and appears only when the
            // channel has at least one action.
            foreach (var releaseChannel in product.Channels.OrderByDescending(x => x.Channel))
            {
                var actions = GetAvailableActions(releaseChannel);
                if (actions.Count > 0)
                {
                    var actionGroup = new ReleaseChannelActionGroup
                    {
                        Name = $"{releaseChannel.Channel}"
                    };

                    actionGroup.Actions.AddRange(actions);

                    releaseChannelActions.Add(actionGroup);
                }
            }

            return releaseChannelActions;
        }

        /// <summary>
        /// Returns the actions for one channel. An installed channel whose installation type is
        /// neither Installer nor Squirrel gets an empty list.
        /// </summary>
        public List<IReleaseChannelAction> GetAvailableActions(ReleaseChannel releaseChannel)
        {
            var actions = new List<IReleaseChannelAction>();

            if (releaseChannel.IsInstalled)
            {
                if (releaseChannel.InstallationType == InstallationType.Installer)
                {
                    var updateActionGroup = new ReleaseChannelActionGroup
                    {
                        Name = "Update"
                    };

                    // Keyed by version so repeated versions yield one action, the first seen.
                    // Updates 1.2.0, 1.3.0 and 1.2.0 give two actions, listed 1.3.0 then 1.2.0.
                    var allUpdates = new Dictionary<SemanticVersion, UpdateUsingInstallerReleaseChannelAction>();

                    foreach (var release in releaseChannel.GetAvailableUpdates())
                    {
                        var version = release.Version;
                        if (!allUpdates.ContainsKey(version))
                        {
                            allUpdates.Add(version, new UpdateUsingInstallerReleaseChannelAction
                            {
                                ReleaseChannel = releaseChannel,
                                Version = release.Version
                            });
                        }
                    }

                    foreach (var update in allUpdates.OrderByDescending(x => x.Value.Version))
                    {
                        updateActionGroup.Actions.Add(update.Value);
                    }

                    // An empty update group is dropped, but the uninstall action below is always
                    // offered for an installer installation.
                    if (updateActionGroup.Actions.Count > 0)
                    {
                        actions.Add(updateActionGroup);
                    }

                    // Uninstall targets the version currently installed, which is taken as present
                    // whenever IsInstalled is true.
                    var uninstallAction = new UninstallUsingInstallerReleaseChannelAction
                    {
                        ReleaseChannel = releaseChannel,
                        Version = releaseChannel.InstalledVersion!
                    };

                    actions.Add(uninstallAction);
                }
                else if (releaseChannel.InstallationType == InstallationType.Squirrel)
                {
                    var updateActionGroup = new ReleaseChannelActionGroup
                    {
                        Name = "Update"
                    };

                    // The installed major version is compared against release group names that
                    // parse as integers.
                    var installedMajorVersion = releaseChannel.InstalledVersion!.Major;

                    // The second orderby becomes the primary sort, by version descending; group
                    // name only breaks ties. GroupBy keeps the order in which each name first
                    // appears, so the group holding the highest version comes first.
                    var groupedReleases = from x in releaseChannel.GetAvailableUpdates()
                                        orderby x.ReleaseGroup.Name
                                        orderby x.Version descending
                                        group x by x.ReleaseGroup.Name;

                    foreach (var groupedRelease in groupedReleases)
                    {
                        var isDifferentGroup = false;
                        var groupName = groupedRelease.Key;

                        // The all-deployments group skips the numeric checks, so isDifferentGroup
                        // stays false and it is labelled current.
                        if (!groupName.IsAllDeploymentGroup())
                        {
                            // Group names that are not integers, other than the all group, are
                            // silently skipped.
                            if (!int.TryParse(groupName, out var groupVersion))
                            {
                                continue;
                            }

                            // With 3.x installed, group "2" is skipped, "3" is the current group
                            // and "4" is marked as a different group.
                            if (installedMajorVersion > groupVersion)
                            {
                                Log.Info($"Ignoring release group '{groupName}' since it's lower than current version group of '{installedMajorVersion}'");
                                continue;
                            }

                            isDifferentGroup = installedMajorVersion != groupVersion;
                        }

                        // Only the newest release of each group is offered.
                        var release = groupedRelease.OrderByDescending(x => x.Version).FirstOrDefault();
                        if (release is not null)
                        {
                            // Numeric groups are shown as "v4.x" for group "4"; the all group
                            // keeps its own name.
                            var updateVersionString = (!groupName.IsAllDeploymentGroup()) ? $"v{groupName}.x" : $"{groupName}";
                        
                            if (!isDifferentGroup)
                            {
                                // A group with the same major version as the installed one is
                                // marked " (current)", for example "v3.x (current)".
                                updateVersionString += " (current)";
                            }
                        
                            var actionGroup = new ReleaseChannelActionGroup
                            {
                                Name = updateVersionString
                            };
                            // Each release group becomes a nested group holding one update action,
                            // which carries the group name and whether it leaves the current
                            // group.
                            updateActionGroup.Actions.Add(actionGroup);
                        
                            actionGroup.Actions.Add(new UpdateUsingSquirrelReleaseChannelAction
                            {
                                ReleaseChannel = releaseChannel,
                                Version = release.Version,
                                GroupName = groupName,
                                IsDifferentGroup = isDifferentGroup
                            });
                        }
                    }

                    if (updateActionGroup.Actions.Count > 0)
                    {
                        actions.Add(updateActionGroup);
                    }

                    var uninstallAction = new UninstallUsingSquirrelReleaseChannelAction
                    {
                        ReleaseChannel = releaseChannel,
                        Version = releaseChannel.InstalledVersion!
                    };

                    actions.Add(uninstallAction);
                }
            }
            else
            {
                var installActionGroup = new ReleaseChannelActionGroup
                {
                    Name = "Install"
                };

                // Squirrel install offers one action per release group of the first Browser target
                // that has releases. Names sort descending as strings, so "9" comes before "10";
                // no version is set on these actions.
                if (releaseChannel.SupportsSquirrel())
                {
                    var browserActionGroup = new ReleaseChannelActionGroup
                    {
                        Name = "Installer (with updates)"
                    };

                    // Only the first Squirrel target is used; any further ones are ignored.
                    var clickOnceTarget = releaseChannel.ReleaseTargets.FirstOrDefault(x => x.DeploymentTargetType == DeploymentTargetType.Squirrel);
                    if (clickOnceTarget is not null)
                    {
                        foreach (var releaseGroup in clickOnceTarget.ReleaseGroups.OrderByDescending(x => x.Name))
                        {
                            if (releaseGroup.Releases.Count > 0)
                            {
                                browserActionGroup.Actions.Add(new InstallUsingSquirrelReleaseChannelAction
                                {
                                    ReleaseChannel = releaseChannel,
                                    GroupName = releaseGroup.Name
                                });
                            }
                        }
                    }

                    // The sub-group is added only when it has actions, so an install group can end
                    // up empty.
                    if (browserActionGroup.Actions.Count > 0)
                    {
                        installActionGroup.Actions.Add(browserActionGroup);
                    }
                }

                // InnoSetup install offers one action per release. Releases are newest first
                // within each group, and the groups keep their stored order.
                if (releaseChannel.SupportsInnoSetup())
                {
                    var innoSetupActionGroup = new ReleaseChannelActionGroup
                    {
                        Name = "Installer (without updates)"
                    };

                    // Only the first InnoSetup target is used.
                    var innoSetupTarget = releaseChannel.ReleaseTargets.FirstOrDefault(x => x.DeploymentTargetType == DeploymentTargetType.InnoSetup);
                    if (innoSetupTarget is not null)
                    {
                        foreach (var releaseGroup in innoSetupTarget.ReleaseGroups)
                        {
                            foreach (var release in releaseGroup.Releases.OrderByDescending(x => x.Version))
                            {
                                // Each release version goes through ToHumanizedSemanticVersion and
                                // is cast to SemanticVersion before being stored.
                                innoSetupActionGroup.Actions.Add(new InstallUsingInstallerReleaseChannelAction
                                {
                                    ReleaseChannel = releaseChannel,
                                    Version = (SemanticVersion)release.Version.ToHumanizedSemanticVersion()
                                });
                            }
                        }
                    }

                    if (innoSetupActionGroup.Actions.Count > 0)
                    {
                        installActionGroup.Actions.Add(innoSetupActionGroup);
                    }
                }

                // The install group is added even when neither sub-group produced an action, so an
                // uninstalled channel always yields one entry.
                actions.Add(installActionGroup);
            }

            return actions;
        }
        #endregion
    }
}
