// Stand-in for Catel's version helper (Catel), written for this project; holds only the members the project calls.
using System.Reflection;
using Catel.Reflection;

namespace Catel
{
    public static class VersionHelper
    {
        /// <summary>
        /// The version to show: the informational version without its build metadata (after '+'), else the assembly
        /// version with three fields.
        /// </summary>
        public static string GetCurrentVersion(Assembly assembly)
        {
            Argument.IsNotNull(nameof(assembly), assembly);

            var informationalVersion = assembly.InformationalVersion();
            if (string.IsNullOrWhiteSpace(informationalVersion))
            {
                return assembly.Version(3);
            }

            var metadataIndex = informationalVersion.IndexOf('+');
            return metadataIndex > 0 ? informationalVersion.Substring(0, metadataIndex) : informationalVersion;
        }
    }
}
