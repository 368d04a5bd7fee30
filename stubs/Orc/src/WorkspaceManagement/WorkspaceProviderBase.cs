// Stand-in for Orc.WorkspaceManagement, written for this project; holds only the members the project calls.
using System.Threading.Tasks;
using Catel;
using Catel.IoC;

namespace Orc.WorkspaceManagement
{
    public abstract class WorkspaceProviderBase : IWorkspaceProvider
    {
        protected WorkspaceProviderBase(IWorkspaceManager workspaceManager, IServiceLocator serviceLocator)
        {
            Argument.IsNotNull(nameof(workspaceManager), workspaceManager);
            Argument.IsNotNull(nameof(serviceLocator), serviceLocator);

            WorkspaceManager = workspaceManager;
            ServiceLocator = serviceLocator;
        }

        protected IWorkspaceManager WorkspaceManager { get; }

        protected IServiceLocator ServiceLocator { get; }

        public virtual object Scope { get; set; }

        public abstract Task ProvideInformationAsync(IWorkspace workspace);

        public abstract Task ApplyWorkspaceAsync(IWorkspace workspace);

        public virtual Task<bool> CheckIsDirtyAsync(IWorkspace workspace) => Task.FromResult(false);
    }
}
