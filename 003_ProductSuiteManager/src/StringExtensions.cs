/*
 * Treats a null, empty or whitespace deployment group name, or 'all' in any letter case, as
 * meaning all groups.
 */
namespace ProductSuiteManager
{
    using Catel;

    public static class StringExtensions
    {
        public static bool IsAllDeploymentGroup(this string deploymentGroupName)
        {
            if (string.IsNullOrWhiteSpace(deploymentGroupName) || deploymentGroupName.EqualsIgnoreCase("all"))
            {
                return true;
            }

            return false;
        }
    }
}
