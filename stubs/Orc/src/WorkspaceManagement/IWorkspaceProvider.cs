// Stand-in for Orc.WorkspaceManagement, written for this project; holds only the members the project calls.
using System.Threading.Tasks;

namespace Orc.WorkspaceManagement
{
    public interface IWorkspaceProvider
    {
        object Scope { get; set; }

        Task ProvideInformationAsync(IWorkspace workspace);

        Task ApplyWorkspaceAsync(IWorkspace workspace);

        Task<bool> CheckIsDirtyAsync(IWorkspace workspace);
    }
}
