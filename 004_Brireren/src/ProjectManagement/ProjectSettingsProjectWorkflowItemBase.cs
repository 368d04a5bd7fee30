/*
 * Holds the identity and scope settings shared by project-settings workflow items and turns them
 * into configuration keys and service-locator scopes. UniqueIdentifier is fixed in the constructor
 * from the object's runtime type.
 */
namespace Brireren.ProjectManagement
{
    using Catel;
    using Catel.IoC;
    using Catel.Logging;
    using Brireren.Services;
    using Orc.ProjectManagement;

    public abstract class ProjectSettingsProjectWorkflowItemBase : ProjectManagerWorkflowItemBase, IUniqueIdentifyable
    {
        protected readonly IProjectScopeService _projectScopeService;
        protected readonly IProjectSettingsService _projectSettingsService;

        public ProjectSettingsProjectWorkflowItemBase(IProjectSettingsService projectSettingsService, IProjectScopeService projectScopeService)
        {
            Argument.IsNotNull(() => projectSettingsService);

            _projectSettingsService = projectSettingsService;
            _projectScopeService = projectScopeService;

            var type = GetType();
            // GetType returns the concrete subclass, so the identifier is computed for that type
            // rather than for this base class.
            UniqueIdentifier = UniqueIdentifierHelper.GetUniqueIdentifier(type);
        }

        #region IProjectSettingsProjectWorkflowItem Members
        public int UniqueIdentifier { get; }
        public string ConfigurationScope { get; set; }
        public object ServiceLocatorScope { get; set; }

        public virtual string GetConfigurationKey(string key)
        {
            // ConfigurationScope stays null until something sets it. The settings service then
            // receives null as the scope.
            var configurationKey = _projectSettingsService.GetConfigurationKey(key, ConfigurationScope);
            return configurationKey;
        }

        public virtual object GetServiceLocatorScope(IProject project = null)
        {
            // An explicitly set ServiceLocatorScope wins for every project, so if it is "X", every
            // project gets "X". Only when it is null is the project scope service asked.
            return ServiceLocatorScope ?? _projectScopeService.GetScope(project);
        }
        #endregion
    }
}
