// Stand-in for Orc.WorkspaceManagement, written for this project; holds only the members the project calls.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Orc.WorkspaceManagement
{
    public interface IWorkspacesStorageService
    {
        Task<IEnumerable<IWorkspace>> LoadWorkspacesAsync(string path);

        Task SaveWorkspacesAsync(string path, IEnumerable<IWorkspace> workspaces);
    }
}
