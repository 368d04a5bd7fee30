/*
 * Combines the filter, snapshot and workspace scope services and maps a project to its scope
 * object.
 */
using Orc.ProjectManagement;

namespace Brireren.Services
{
    public interface IProjectScopeService : IFilterScopeService, ISnapshotScopeService, IWorkspaceScopeService
    {
        object GetScope(IProject project);
    }
}
