/*
 * Gives each installer target type the exact name used for it in the catalog. Both catalog lookups
 * and DeploymentTarget.Target compare against these strings.
 */
using Catel;
using Catel.Logging;

namespace Brireren.Deployments
{
    public static class DeploymentTargetTypeExtensions
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(DeploymentTargetTypeExtensions));

        public static string GetName(this DeploymentTargetType target)
        {
            switch (target)
            {
                case DeploymentTargetType.Squirrel:
                    return "Squirrel";

                case DeploymentTargetType.InnoSetup:
                    return "Inno Setup";

                case DeploymentTargetType.Msix:
                    return "MSIX";

                default:
                    // Any other enum value is logged and throws a BrirerenException, so adding a target
                    // type also needs a case here.
                    throw Log.ErrorAndCreateException<BrirerenException>($"Deployment target type '{target}' is not yet supported");
            }
        }
    }
}
