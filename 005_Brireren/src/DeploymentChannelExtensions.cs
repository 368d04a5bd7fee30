/*
 * The channel as the products name it in their folders: nothing for Stable, "alpha" or "beta"
 * between the given prefix and suffix otherwise (Product_beta, like AppDataService's folders).
 */
namespace Brireren
{
    public static class DeploymentChannelExtensions
    {
        public static string ToDescription(this DeploymentChannel deploymentChannel, string prefix, string suffix)
        {
            if (deploymentChannel == DeploymentChannel.Stable)
            {
                return string.Empty;
            }

            return $"{prefix}{deploymentChannel.ToString().ToLowerInvariant()}{suffix}";
        }
    }
}
