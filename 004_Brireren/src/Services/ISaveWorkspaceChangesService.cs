/*
 * Asks what to do with unsaved workspace changes; false means the caller should stop.
 */
namespace Brireren.Services
{
    using System.Threading.Tasks;
    using Orc.WorkspaceManagement;

    public interface ISaveWorkspaceChangesService
    {
        Task<bool> HandleWorkspaceChangesAsync(IWorkspaceManager workspaceManager, string promptCaption);
    }
}
