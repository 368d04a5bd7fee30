// Stand-in for Orc.ProjectManagement, written for this project; holds only the members the project calls.
using System.Runtime.CompilerServices;
using Catel.IoC;

namespace Orc.ProjectManagement
{
    internal static class ProjectManagementRegistrations
    {
        [ModuleInitializer]
        internal static void Register()
        {
            var serviceLocator = ServiceLocator.Default;
            serviceLocator.RegisterTypeIfNotYetRegistered<IProjectValidator, EmptyProjectValidator>();
            serviceLocator.RegisterTypeIfNotYetRegistered<IProjectUpgrader, EmptyProjectUpgrader>();
            serviceLocator.RegisterTypeIfNotYetRegistered<IProjectRefresherSelector, ProjectRefresherSelector>();
            serviceLocator.RegisterTypeIfNotYetRegistered<IProjectSerializerSelector, ProjectSerializerSelector>();
            serviceLocator.RegisterTypeIfNotYetRegistered<IInitialProjectLocationService, EmptyInitialProjectLocationService>();
            serviceLocator.RegisterTypeIfNotYetRegistered<IProjectInitializer, DefaultProjectInitializer>();
            serviceLocator.RegisterTypeIfNotYetRegistered<IProjectManagementConfigurationService, ProjectManagementConfigurationService>();
            serviceLocator.RegisterTypeIfNotYetRegistered<IProjectManagementInitializationService, ProjectManagementInitializationService>();
            serviceLocator.RegisterTypeIfNotYetRegistered<IProjectStateService, ProjectStateService>();
            serviceLocator.RegisterTypeIfNotYetRegistered<IProjectActivationHistoryService, ProjectActivationHistoryService>();
            serviceLocator.RegisterTypeIfNotYetRegistered<IProjectManager, ProjectManager>();
        }
    }
}
