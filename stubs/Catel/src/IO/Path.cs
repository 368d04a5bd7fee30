// Stand-in for Catel's path helpers (Catel.IO.Path), written for this project; holds only the
// members the project calls. Application data directories are <special folder>\<company>\<product>,
// by default those of the entry assembly.
using System;
using System.Linq;
using Catel.Reflection;

namespace Catel.IO
{
    public static class Path
    {
        public static string GetApplicationDataDirectory()
            => GetApplicationDataDirectory(ApplicationDataTarget.UserRoaming);

        public static string GetApplicationDataDirectory(ApplicationDataTarget applicationDataTarget)
        {
            var assembly = AssemblyHelper.GetEntryAssembly();
            return GetApplicationDataDirectory(applicationDataTarget, assembly.Company(), assembly.Product());
        }

        /// <summary>
        /// The company's roaming folder, without a product folder.
        /// </summary>
        public static string GetApplicationDataDirectory(string companyName)
            => GetApplicationDataDirectory(companyName, string.Empty);

        public static string GetApplicationDataDirectory(string companyName, string productName)
            => GetApplicationDataDirectory(ApplicationDataTarget.UserRoaming, companyName, productName);

        public static string GetApplicationDataDirectory(ApplicationDataTarget applicationDataTarget, string companyName, string productName)
        {
            var folder = applicationDataTarget switch
            {
                ApplicationDataTarget.UserLocal => Environment.SpecialFolder.LocalApplicationData,
                ApplicationDataTarget.Machine => Environment.SpecialFolder.CommonApplicationData,
                _ => Environment.SpecialFolder.ApplicationData
            };

            return Combine(Environment.GetFolderPath(folder, Environment.SpecialFolderOption.DoNotVerify), companyName, productName);
        }

        /// <summary>
        /// Joins the non-empty parts with System.IO.Path.Combine.
        /// </summary>
        public static string Combine(params string[] paths)
            => System.IO.Path.Combine((paths ?? Array.Empty<string>()).Where(x => !string.IsNullOrEmpty(x)).ToArray());

        public static string GetFileName(string path) => System.IO.Path.GetFileName(path);

        public static string GetDirectoryName(string path) => System.IO.Path.GetDirectoryName(path);

        public static string GetFullPath(string relativePath, string basePath)
            => System.IO.Path.GetFullPath(relativePath, AppendTrailingSlash(basePath));

        /// <summary>
        /// The path of <paramref name="fullPath"/> relative to <paramref name="basePath"/>.
        /// </summary>
        public static string GetRelativePath(string fullPath, string basePath)
            => System.IO.Path.GetRelativePath(basePath, fullPath);

        public static string GetParentDirectory(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }

            return System.IO.Path.GetDirectoryName(path.TrimEnd('\\', '/')) ?? string.Empty;
        }

        /// <summary>
        /// Appends a separator (the one the path already uses, else the platform's) unless the path ends with one.
        /// </summary>
        public static string AppendTrailingSlash(string path)
        {
            Argument.IsNotNull(nameof(path), path);

            if (path.EndsWith("\\") || path.EndsWith("/"))
            {
                return path;
            }

            var separator = path.Contains('\\') ? '\\' : path.Contains('/') ? '/' : System.IO.Path.DirectorySeparatorChar;
            return path + separator;
        }
    }
}
