/*
 * Fixed file and directory names for project data, application data folders, the initial
 * settings-location file, and CSV fallbacks for user colors and field types.
 */
namespace Brireren
{
    using Catel.IoC;

    using Orc.FileSystem;
    using Orc.ProjectManagement;

    public static class FileSystemNames
    {
        // Project files
        public const string ProjectSettingsFile = "settings.xml";
        /// <summary>
        /// Filter schemes have both a single file name and a directory name.
        /// </summary>
        public const string FilterSchemesFile = "filters.xml";
        public const string FilterSchemesDirectory = "filters";
        public const string SnapshotsDirectory = "snapshots";
        public const string WorkspacesDirectory = "workspaces";

        // Data directories
        public const string ProjectsDirectory = "projects";
        public const string PluginsDirectory = "plugins";
        /// <summary>
        /// Plugins and their data get separate directories.
        /// </summary>
        public const string PluginsDataDirectory = "pluginsdata";

        // Initial project settings files
        public const string LocationsDictionaryFile = "ProjectSettingsLocations.xml";

        // Used to fallback for colors
        public const string UserColors = "UserColors.csv";

        // Used to fallback for field types
        public const string UserDefinedFieldTypes = "UserDefinedFieldTypes.csv";
    }
}
