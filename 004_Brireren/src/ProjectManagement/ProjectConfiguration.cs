/*
 * Per-project configuration values read from XML that take precedence over the application
 * configuration service. A lookup first checks the overrides by name and converts the stored
 * string to the requested type. When the name has no override, the lookup falls back to the
 * service with the caller's container and default.
 */
namespace Brireren.ProjectManagement
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;
    using Catel;
    using Catel.Caching;
    using Catel.Configuration;
    using Catel.Logging;
    using Catel.Services;
    using Orc.FileSystem;

    public class ProjectConfiguration
    {
        #region Fields
        private readonly IConfigurationService _configurationService;
        /// <summary>
        /// Keys ignore case, so an override stored as MaxItems also answers a lookup for maxitems.
        /// </summary>
        private readonly Dictionary<string, string> _values = new(StringComparer.OrdinalIgnoreCase);

        private static readonly ILog Log = LogManager.GetLogger(typeof(ProjectConfiguration));
        #endregion

        #region Constructors
        public ProjectConfiguration(ProjectSettings projectSettings, IConfigurationService configurationService)
        {
            Argument.IsNotNull("projectSettings", projectSettings);
            Argument.IsNotNull("configurationService", configurationService);

            ProjectSettings = projectSettings;
            _configurationService = configurationService;
        }
        #endregion

        #region Properties
        public ProjectSettings ProjectSettings { get; private set; }
        #endregion

        #region Methods

        /// <summary>
        /// An override applies whatever container is asked for, because the container is only
        /// passed to the fallback. The stored string is converted with
        /// StringToObjectHelper.ToRightType, and defaultValue is never used when an override
        /// exists.
        /// </summary>
        public TValue GetConfigurationValue<TValue>(ConfigurationContainer container, string name, TValue defaultValue = default)
        {
            if (_values.TryGetValue(name, out var value))
            {
                Log.Info("Using overridden config value for '{0}': '{1}'", name, value);

                return (TValue)StringToObjectHelper.ToRightType(typeof(TValue), value);
            }

            return _configurationService.GetValue(container, name, defaultValue);
        }

        public static ProjectConfiguration LoadFromXml(XElement element, ProjectSettings projectSettings, IConfigurationService configurationService)
        {
            Argument.IsNotNull("element", element);
            Argument.IsNotNull("projectSettings", projectSettings);
            Argument.IsNotNull("configurationService", configurationService);

            var configuration = new ProjectConfiguration(projectSettings, configurationService);
            // Each direct child element becomes one override: its local name is the key and its
            // text content is the value.
            foreach (var node in element.Elements())
            {
                // The indexer overwrites, so when two elements share a name, ignoring case, the
                // later one wins.
                configuration._values[node.Name.LocalName] = node.Value;
            }

            return configuration;
        }
        #endregion
    }
}
