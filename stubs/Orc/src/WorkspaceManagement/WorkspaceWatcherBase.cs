// Stand-in for Orc.WorkspaceManagement, written for this project; holds only the members the project calls.
using System.Threading.Tasks;
using Catel;

namespace Orc.WorkspaceManagement
{
    public abstract class WorkspaceWatcherBase
    {
        protected WorkspaceWatcherBase(IWorkspaceManager workspaceManager)
        {
            Argument.IsNotNull(nameof(workspaceManager), workspaceManager);

            WorkspaceManager = workspaceManager;
            workspaceManager.WorkspaceUpdatingAsync += async (s, e) => e.Cancel = !await OnWorkspaceUpdatingAsync(e.OldWorkspace, e.NewWorkspace, e.IsRefresh);
            workspaceManager.WorkspaceUpdated += (s, e) => OnWorkspaceUpdated(e.OldWorkspace, e.NewWorkspace, e.IsRefresh);
        }

        protected IWorkspaceManager WorkspaceManager { get; }

        protected virtual Task<bool> OnWorkspaceUpdatingAsync(IWorkspace oldWorkspace, IWorkspace newWorkspace, bool isRefresh) => Task.FromResult(true);

        protected virtual void OnWorkspaceUpdated(IWorkspace oldWorkspace, IWorkspace newWorkspace, bool isRefresh)
        {
        }
    }
}
