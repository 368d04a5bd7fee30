/*
 * Turns a project's Location, which may be a project file or a folder, into directories and paths:
 * an existing file yields its parent directory, and anything else is used unchanged. GetBasePath
 * is the common root for GetRelativePath and GetFullPath, and it memoises its results in a static
 * cache shared by all projects.
 */
namespace Brireren
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Catel;
    using Catel.IoC;
    using JetBrains.Annotations;
    using Orc.ProjectManagement;

    public static class IProjectExtensions
    {
        /// <summary>
        /// Not cached, unlike GetBasePath; a location that does not exist on disk is returned
        /// unchanged.
        /// </summary>
        public static string GetDirectory(this IProject project)
        {
            var location = project.Location;
            var result = location;

            if (File.Exists(location))
            {
                result = Path.GetDirectoryName(location);
            }

            return result;
        }

        public static string GetUserColorsFileName(this IProject project)
        {
            Argument.IsNotNull(() => project);

            var location = project.Location;

            string directory = string.Empty;
            if (File.Exists(location))
            {
                directory = Catel.IO.Path.GetDirectoryName(location);
            }

            // Reached when the location is not an existing file; a missing path leaves directory
            // empty, so a deleted project folder yields an empty string rather than a path.
            if (string.IsNullOrEmpty(directory) && Directory.Exists(location))
            {
                directory = location;
            }

            if (!string.IsNullOrEmpty(directory))
            {
                return Path.Combine(directory, "UserColors.csv");
            }

            return string.Empty;
        }

        public static string GetRelativePath(this IProject project, string fullPath)
        {
            Argument.IsNotNull(() => project);
            Argument.IsNotNullOrWhitespace(() => fullPath);

            var basePath = project.GetBasePath();

            return Catel.IO.Path.GetRelativePath(fullPath, basePath);
        }

        /// <summary>
        /// Keyed case-insensitively and never cleared, so the first answer for a location sticks
        /// even if the file is later created or removed.
        /// </summary>
        private static readonly Dictionary<string, string> _basePathsCache = new(StringComparer.InvariantCultureIgnoreCase);

        public static string GetBasePath(this IProject project)
        {
            Argument.IsNotNull(() => project);

            var location = project.Location;

            if (_basePathsCache.TryGetValue(location, out var basePath))
            {
                return basePath;
            }

            // For example, an existing file C:\Work\a.brireren gives C:\Work, while a folder or missing
            // path becomes the base itself.
            basePath = File.Exists(location) ? Catel.IO.Path.GetParentDirectory(location) : location;
            _basePathsCache[location] = basePath;

            return basePath;
        }

        public static string GetFullPath(this IProject project, string relativePath)
        {
            Argument.IsNotNull(() => project);
            Argument.IsNotNullOrWhitespace(() => relativePath);

            var basePath = project.GetBasePath();

            return Catel.IO.Path.GetFullPath(relativePath, basePath);
        }

        public static bool IsRefreshingAndActivating(this IProject project)
        {
            Argument.IsNotNull(() => project);

            var serviceLocator = project.GetServiceLocator();
            // The service is looked up with the project's location as its tag; when none is
            // registered, the project is treated as not refreshing.
            var logicContextService = serviceLocator.TryResolveType<Services.ILogicContextService>(project.Location);
            if (logicContextService is null)
            {
                return false;
            }

            return logicContextService.IsInContext(LogicContext.ProjectRefreshingAndActivating);
        }
    }
}
