/*
 * Asks what to do with a project's unsaved changes; false means the caller should stop.
 */
namespace Brireren.Services
{
    using System.Threading.Tasks;
    using Orc.ProjectManagement;

    public interface ISaveProjectChangesService
    {
        Task<bool> EnsureChangesSavedAsync(ProjectBase project, SaveChangesReason reason);
    }
}
