/*
 * Abstract base for watchers that read project settings. It keeps the settings, locator and scope
 * services for subclasses, and it resolves configuration keys against ConfigurationScope. It also
 * resolves service-locator scopes, where an explicitly set ServiceLocatorScope overrides the
 * project's own scope.
 */
using Catel;
using Catel.IoC;
using Brireren.Services;
using Orc.ProjectManagement;

namespace Brireren.ProjectManagement
{
    public abstract class ProjectSettingsProjectWatcherBase : ProjectWatcherBase, IUniqueIdentifyable
    {
        #region Fields
        protected readonly IProjectSettingsService _projectSettingsService;
        protected readonly IServiceLocator _serviceLocator;
        protected readonly IProjectScopeService _projectScopeService;
        #endregion

        #region Constructors
        protected ProjectSettingsProjectWatcherBase(IProjectManager projectManager, IProjectSettingsService projectSettingsService, IServiceLocator serviceLocator, IProjectScopeService projectScopeService)
            : base(projectManager)
        {
            Argument.IsNotNull(() => projectSettingsService);
            Argument.IsNotNull(() => serviceLocator);

            _projectSettingsService = projectSettingsService;
            _serviceLocator = serviceLocator;
            _projectScopeService = projectScopeService;

            // GetType returns the concrete subclass, not this abstract base, so the identifier is
            // derived from the actual watcher type.
            var watcherType = GetType();

            UniqueIdentifier = UniqueIdentifierHelper.GetUniqueIdentifier(watcherType);
        }
        #endregion

        #region IUniqueIdentifyable Members
        public int UniqueIdentifier { get; private set; }
        #endregion

        public string ConfigurationScope { get; set; }
        public object ServiceLocatorScope { get; set; }

        /// <summary>
        /// ConfigurationScope is null until something sets it, and it is passed to the settings
        /// service unchanged.
        /// </summary>
        protected virtual string GetConfigurationKey(string key)
        {
            var value = _projectSettingsService.GetConfigurationKey(key, ConfigurationScope);
            return value;
        }

        /// <summary>
        /// An explicit ServiceLocatorScope wins. Otherwise the scope service is asked for the given
        /// project's scope, and the project may be left null.
        /// </summary>
        protected virtual object GetServiceLocatorScope(IProject project = null)
        {
            return ServiceLocatorScope ?? _projectScopeService.GetScope(project);
        }
    }
}
