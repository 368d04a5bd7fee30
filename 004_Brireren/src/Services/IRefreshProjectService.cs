/*
 * Refreshes a project directly or on request, with switches for refreshing at all and for
 * prompting.
 */
namespace Brireren.Services
{
    using System.Threading.Tasks;

    using Orc.ProjectManagement;

    public interface IRefreshProjectService
    {
        bool IsEnabled { get; set; }
        bool IsPromptEnabled { get; set; }

        Task RequestForRefreshAsync(IProject project);

        Task RefreshAsync(IProject project);
    }
}
