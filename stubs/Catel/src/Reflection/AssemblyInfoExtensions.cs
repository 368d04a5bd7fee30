// Stand-in for Catel's assembly extension methods (Catel.Reflection), written for this project; holds only the members
// the project calls.
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Catel.Reflection
{
    public static class AssemblyInfoExtensions
    {
        /// <summary>
        /// The assembly version with the given number of fields (3 gives 1.2.3).
        /// </summary>
        public static string Version(this Assembly assembly, int fieldCount)
        {
            Argument.IsNotNull(nameof(assembly), assembly);

            return assembly.GetName().Version?.ToString(fieldCount);
        }

        /// <summary>
        /// When the assembly file was last written, which for a build output is when it was built.
        /// </summary>
        public static DateTime GetBuildDateTime(this Assembly assembly)
        {
            Argument.IsNotNull(nameof(assembly), assembly);

            var location = assembly.GetAssemblyLocation();
            return string.IsNullOrEmpty(location) || !File.Exists(location) ? DateTime.MinValue : File.GetLastWriteTime(location);
        }

        /// <summary>
        /// Writes the embedded resource (its full name, or the name after the assembly's root namespace) to the file and
        /// returns the file name. An existing file is kept unless <paramref name="overwrite"/> is set.
        /// </summary>
        public static string ExtractEmbeddedResource(this Assembly assembly, string resourceName, string targetFileName, bool overwrite = false)
        {
            Argument.IsNotNull(nameof(assembly), assembly);
            Argument.IsNotNullOrWhitespace(nameof(resourceName), resourceName);
            Argument.IsNotNullOrWhitespace(nameof(targetFileName), targetFileName);

            if (File.Exists(targetFileName) && !overwrite)
            {
                return targetFileName;
            }

            var fullName = assembly.GetManifestResourceNames().FirstOrDefault(x => x == resourceName)
                           ?? assembly.GetManifestResourceNames().FirstOrDefault(x => x.EndsWith("." + resourceName, StringComparison.Ordinal))
                           ?? throw new FileNotFoundException($"Embedded resource '{resourceName}' not found in '{assembly.GetName().Name}'");

            using var resourceStream = assembly.GetManifestResourceStream(fullName);
            using var fileStream = File.Create(targetFileName);
            resourceStream.CopyTo(fileStream);

            return targetFileName;
        }
    }
}
