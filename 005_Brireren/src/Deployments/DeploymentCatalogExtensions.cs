/*
 * Finds the parts of a parsed update catalog that apply to the running installer: the target whose
 * name matches the installer type, and within it the group for the current major version, with a
 * group named "all" as the fallback. Names are compared with exact, case-sensitive equality
 * against DeploymentTargetTypeExtensions.GetName. Lookups that find nothing log and return null,
 * except GetDeploymentTarget, which returns an empty target.
 */
using System.Linq;
using System.Text;
using Catel;
using Catel.Logging;

namespace Brireren.Deployments
{
    public static class DeploymentCatalogExtensions
    {
        #region Constants
        private static readonly ILog Log = LogManager.GetLogger(typeof(DeploymentCatalogExtensions));
        #endregion

        #region Methods
        /// <summary>
        /// Returning a new DeploymentTarget instead of null lets callers read Groups directly. An
        /// unsupported target type still throws from GetName.
        /// </summary>
        public static DeploymentTarget GetDeploymentTarget(this DeploymentCatalog deploymentCatalog, DeploymentTargetType targetType)
        {
            Argument.IsNotNull(() => deploymentCatalog);

            var deploymentTarget = (from target in deploymentCatalog.Targets
                                    where target.Name == targetType.GetName()
                                    select target).FirstOrDefault();
            return deploymentTarget ?? new DeploymentTarget();
        }

        public static DeploymentGroup GetCurrentDeploymentGroup(this DeploymentCatalog deploymentCatalog, DeploymentTargetType targetType, string currentVersion)
        {
            Argument.IsNotNull(() => deploymentCatalog);
            Argument.IsNotNullOrWhitespace(() => currentVersion);

            // Only the leading digits count, so "4.2.1-beta" is looked up as group "4".
            var majorVersion = currentVersion.GetMajorVersion();

            var deploymentTarget = (from x in deploymentCatalog.Targets
                                    where x.Name == targetType.GetName()
                                    select x).FirstOrDefault();
            if (deploymentTarget is null)
            {
                Log.Warning($"Deployment target type '{targetType}' not found in the catalog");
                return null;
            }

            var currentDeploymentGroup = (from x in deploymentTarget.Groups
                                          where x.Name == majorVersion
                                          select x).FirstOrDefault();

            // Fallback mechanism to support 'all'
            if (currentDeploymentGroup is null)
            {
                Log.Info($"Deployment group '{majorVersion}' is not found, trying to fallback to 'all'");
                // A version-specific group always wins. The group named "all" is consulted only
                // when no group is named after the major version.
                currentDeploymentGroup = (from x in deploymentTarget.Groups
                                          where x.Name == "all"
                                          select x).FirstOrDefault();

                if (currentDeploymentGroup == null)
                {
                    // The warning lists every group name present, so a mismatch between the
                    // version and the catalog can be traced from the log. An empty Groups list
                    // yields only a count of 0.
                    var groupBuilder = new StringBuilder();
                    groupBuilder.AppendLine($"No applicable deployment group for version '{currentVersion}' could be found found in the catalog.");
                    groupBuilder.AppendLine($"Found '{deploymentTarget.Groups.Count}' deployment groups:");
                    foreach (var group in deploymentTarget.Groups)
                    {
                        groupBuilder.AppendLine($"* {group.Name}");
                    }
                    Log.Warning(groupBuilder.ToString());
                    return null;
                }
            }

            return currentDeploymentGroup;
        }
        #endregion
    }
}
