// Stand-in for Orc.WorkspaceManagement, written for this project; holds only the members the project calls.
using System.Runtime.CompilerServices;
using Catel.IoC;

namespace Orc.WorkspaceManagement
{
    internal static class WorkspaceManagementRegistrations
    {
        [ModuleInitializer]
        internal static void Register()
        {
            var serviceLocator = ServiceLocator.Default;
            serviceLocator.RegisterTypeIfNotYetRegistered<IWorkspacesStorageService, WorkspacesStorageService>();
            serviceLocator.RegisterTypeIfNotYetRegistered<IWorkspaceManager, WorkspaceManager>();
        }
    }
}
