// Stand-in for Catel's assembly location helper (Catel), written for this project; holds only the members the project
// calls.
using System;
using System.IO;
using System.Reflection;

namespace Catel
{
    public static class AssemblyLocationExtensions
    {
        /// <summary>
        /// The file the assembly was loaded from. A program started through an app host (X.exe beside X.dll, or X on
        /// other systems) gives that host, the file that starts the program.
        /// </summary>
        public static string GetAssemblyLocation(this Assembly assembly)
        {
            Argument.IsNotNull(nameof(assembly), assembly);

            var location = assembly.Location;
            if (string.IsNullOrEmpty(location))
            {
                // Single-file programs have no assembly file of their own.
                return ReferenceEquals(assembly, Assembly.GetEntryAssembly()) ? Environment.ProcessPath : location;
            }

            if (string.Equals(System.IO.Path.GetExtension(location), ".dll", StringComparison.OrdinalIgnoreCase))
            {
                foreach (var host in new[] { System.IO.Path.ChangeExtension(location, ".exe"), System.IO.Path.ChangeExtension(location, null) })
                {
                    if (File.Exists(host))
                    {
                        return host;
                    }
                }
            }

            return location;
        }
    }
}
