/*
 * Holds one project's directory, configuration overrides and path mappings, built empty or loaded
 * from an XML element. The configuration and mappings objects both keep a reference back to this
 * settings instance. That reference is how mapping resolution finds the project directory.
 */
namespace Brireren.ProjectManagement
{
    using System.Xml.Linq;
    using Catel;
    using Catel.Caching;
    using Catel.Configuration;
    using Catel.Logging;
    using Catel.Services;
    using Orc.FileSystem;

    public class ProjectSettings
    {
        #region Constructors
        /// <summary>
        /// Starts with no overrides, so configuration lookups fall through to the service. It also
        /// starts with no mappings, so Resolve only normalizes separators and expands "./".
        /// </summary>
        public ProjectSettings(string projectDirectory, IConfigurationService configurationService)
        {
            Argument.IsNotNull("projectDirectory", projectDirectory);
            Argument.IsNotNull("configurationService", configurationService);

            ProjectDirectory = projectDirectory;
            Configuration = new ProjectConfiguration(this, configurationService);
            Mappings = new ProjectMappings(this);
        }
        #endregion

        #region Properties
        public string ProjectDirectory { get; private set; }

        public ProjectConfiguration Configuration { get; private set; }

        public ProjectMappings Mappings { get; private set; }

        #endregion

        #region Methods
        /// <summary>
        /// Only direct children named exactly Configuration and Mappings are read, because the
        /// names are matched with case. A missing element leaves the empty object created by the
        /// constructor.
        /// </summary>
        public static ProjectSettings LoadFromXml(XElement element, string projectDirectory, IConfigurationService configurationService)
        {
            Argument.IsNotNull("element", element);
            Argument.IsNotNull("projectDirectory", projectDirectory);
            Argument.IsNotNull("configurationService", configurationService);

            var projectSettings = new ProjectSettings(projectDirectory, configurationService);

            var configurationElement = element.Element("Configuration");
            if (configurationElement is not null)
            {
                // The loaded configuration replaces the empty one and points back at the same
                // settings instance.
                projectSettings.Configuration = ProjectConfiguration.LoadFromXml(configurationElement, projectSettings, configurationService);
            }

            var mappingsElement = element.Element("Mappings");
            if (mappingsElement is not null)
            {
                projectSettings.Mappings = ProjectMappings.LoadFromXml(mappingsElement, projectSettings);
            }

            return projectSettings;
        }

        #endregion
    }
}
