/*
 * Tells the deployment channel of an installation from its path: side-by-side channels are
 * installed in folders whose name ends in "_alpha" or "_beta" (as AppDataService names their data
 * folders); any other path is the stable channel.
 */
namespace Brireren
{
    using System;

    public static class DeploymentChannelPathExtensions
    {
        public static DeploymentChannel DetermineDeploymentChannelForPath(this string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return DeploymentChannel.Stable;
            }

            var segments = path.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var segment in segments)
            {
                if (segment.EndsWith("_alpha", StringComparison.OrdinalIgnoreCase))
                {
                    return DeploymentChannel.Alpha;
                }

                if (segment.EndsWith("_beta", StringComparison.OrdinalIgnoreCase))
                {
                    return DeploymentChannel.Beta;
                }
            }

            return DeploymentChannel.Stable;
        }
    }
}
