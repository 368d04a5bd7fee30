/*
 * Works out where per-project data lives: filter schemes, snapshots, workspaces and the settings
 * file. Overloads that take an IProject pass on its Location, so a null project becomes a null
 * location. Overloads that take a location string call GetFileSpecificDataDirectory with a
 * subfolder name and the scope. Overloads that take ProjectSettings resolve a relative path
 * through the settings' Mappings and append a scope slug. GetFilterSchemesFile for a location also
 * moves a filters.xml from the parent folder into the filters folder.
 */
namespace Brireren.Services
{
	using Catel;
	using Catel.Logging;
	using Brireren;
	using Brireren.ProjectManagement;
	using Orc.ProjectManagement;
	using System;
	using System.IO;

	public static class IProjectSettingLocationServiceExtensions
    {
        /// <summary>
        /// Used only to log the filters migration.
        /// </summary>
        private static readonly ILog Log = LogManager.GetCurrentClassLogger();

        public static string GetFilterSchemesDirectory(this IProjectSettingLocationService projectSettingLocationService, IProject? project, string? scope = null)
        {
            return GetFilterSchemesDirectory(projectSettingLocationService, project?.Location, scope);
        }

        public static string GetFilterSchemesDirectory(this IProjectSettingLocationService projectSettingLocationService, ProjectSettings projectSettings, string? scope = null)
        {
            Argument.IsNotNull(() => projectSettingLocationService);

            // The relative path is resolved through the settings' mappings, and a non-blank scope
            // is then added as a slug subfolder.
            var path = projectSettingLocationService.ResolveProjectSettingsPath(projectSettings, ".\\filters", scope);
            return path;
        }

        public static string GetFilterSchemesDirectory(this IProjectSettingLocationService projectSettingLocationService, string? projectLocation, string? scope = null)
        {
            Argument.IsNotNull(() => projectSettingLocationService);

            // The "filters" subfolder and the scope are handed to GetFileSpecificDataDirectory,
            // which decides how they make up the final path.
            var directory = projectSettingLocationService.GetFileSpecificDataDirectory(projectLocation, "filters", scope);
            return directory;
        }

        public static string GetFilterSchemesFile(this IProjectSettingLocationService projectSettingLocationService, IProject? project, string? scope = null)
        {
            return GetFilterSchemesFile(projectSettingLocationService, project?.Location, scope);
        }

        public static string GetFilterSchemesFile(this IProjectSettingLocationService projectSettingLocationService, ProjectSettings projectSettings, string? scope = null)
        {
            Argument.IsNotNull(() => projectSettingLocationService);

            // projectSettings must not be null, because ResolveProjectSettingsPath reads its
            // Mappings directly.
            var filtersDirectory = projectSettingLocationService.GetFilterSchemesDirectory(projectSettings, scope);
            var filtersFile = Path.Combine(filtersDirectory, "filters.xml");

            return filtersFile;
        }
        /// <summary>
        /// Unlike the ProjectSettings overload, this one also migrates a filters file from the
        /// older location.
        /// </summary>
        public static string GetFilterSchemesFile(this IProjectSettingLocationService projectSettingLocationService, string? projectLocation, string? scope = null)
        {
            Argument.IsNotNull(() => projectSettingLocationService);
            // The directory is only computed here, not created.
            var filtersDirectory = projectSettingLocationService.GetFilterSchemesDirectory(projectLocation, scope);
            var filtersFile = Path.Combine(filtersDirectory, "filters.xml");

            try
            {
                // Looks in the parent of the filters directory, so for "D:\data\filters" the old
                // file is "D:\data\filters.xml".
                var oldFilters = Path.Combine(filtersDirectory, "..", "filters.xml");
                // Migrates only when the new file is missing, so an existing new file is never
                // overwritten. The old file is renamed to ".archived" afterwards, so later calls
                // do not find it again.
                if (File.Exists(oldFilters) && !File.Exists(filtersFile))
                {
                    Log.Info($"Migrating existing filters at '{oldFilters}' to new location '{filtersFile}'");

                    // The copy fails if the target directory does not exist yet; the failure is
                    // caught below.
                    File.Copy(oldFilters, filtersFile);
                    File.Move(oldFilters, oldFilters + ".archived");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Failed to migrate existing filters");
            }

            return filtersFile;
        }

        public static string GetSnapshotsDirectory(this IProjectSettingLocationService projectSettingLocationService, IProject? project, string? scope = null)
        {
            return GetSnapshotsDirectory(projectSettingLocationService, project?.Location, scope);
        }

        public static string GetSnapshotsDirectory(this IProjectSettingLocationService projectSettingLocationService, string? projectLocation, string? scope = null)
        {
            Argument.IsNotNull(() => projectSettingLocationService);

            // Snapshots have no ProjectSettings overload; they always come from the file-specific
            // data directory.
            var file = projectSettingLocationService.GetFileSpecificDataDirectory(projectLocation, "snapshots", scope);
            return file;
        }

        public static string GetWorkspacesDirectory(this IProjectSettingLocationService projectSettingLocationService, IProject? project, string? scope = null)
        {
            return GetWorkspacesDirectory(projectSettingLocationService, project?.Location, scope);
        }

        public static string GetWorkspacesDirectory(this IProjectSettingLocationService projectSettingLocationService, ProjectSettings projectSettings, string? scope = null)
        {
            Argument.IsNotNull(() => projectSettingLocationService);

            // Same as the filters overload, but resolves ".\\workspaces" through the mappings.
            var path = projectSettingLocationService.ResolveProjectSettingsPath(projectSettings, ".\\workspaces", scope);
            return path;
        }

        public static string GetWorkspacesDirectory(this IProjectSettingLocationService projectSettingLocationService, string? projectLocation, string? scope = null)
        {
            Argument.IsNotNull(() => projectSettingLocationService);

            var directory = projectSettingLocationService.GetFileSpecificDataDirectory(projectLocation, "workspaces", scope);
            return directory;
        }

        public static string ResolveProjectSettingsPath(this IProjectSettingLocationService projectSettingLocationService, ProjectSettings projectSettings, string path, string? scope = null)
        {
            Argument.IsNotNull(() => projectSettingLocationService);
            Argument.IsNotNull(() => path);

            // Throws if projectSettings is null, because it is not checked before this line.
            var basePath = projectSettings.Mappings.Resolve(path);

            if (!string.IsNullOrWhiteSpace(scope))
			{
                // The scope is added as a slug subfolder below the resolved path.
                basePath = Path.Combine(basePath, scope.GetSlug());
			}

            return basePath;
        }

        public static string GetProjectSettingsFile(this IProjectSettingLocationService projectSettingLocationService, IProject? project)
        {
            Argument.IsNotNull(() => projectSettingLocationService);

            return GetProjectSettingsFile(projectSettingLocationService, project?.Location);
        }

        public static string GetProjectSettingsFile(this IProjectSettingLocationService projectSettingLocationService, string? projectLocation)
        {
            Argument.IsNotNull(() => projectSettingLocationService);

            // A null or blank location is turned into an empty string before the lookup.
            if (string.IsNullOrWhiteSpace(projectLocation))
            {
                projectLocation = string.Empty;
            }

            // Passing no subfolder and no scope gives the base data directory; settings.xml sits
            // directly inside it.
            var baseDataDirectory = projectSettingLocationService.GetFileSpecificDataDirectory(projectLocation, null, null);
            var configurationFile = Path.Combine(baseDataDirectory, "settings.xml");

            return configurationFile;
        }
    }
}
