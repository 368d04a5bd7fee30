// Stand-in for Orc.ProjectManagement, written for this project; holds only the members the project calls.
using System.Collections.Generic;
using System.Threading.Tasks;
using Catel;

namespace Orc.ProjectManagement
{
    public interface IProjectManager
    {
        IEnumerable<IProject> Projects { get; }

        IProject ActiveProject { get; }

        ProjectManagementType ProjectManagementType { get; }

        bool IsLoading { get; }

        event AsyncEventHandler<ProjectCancelEventArgs> ProjectLoadingAsync;
        event AsyncEventHandler<ProjectLocationEventArgs> ProjectLoadingFailedAsync;
        event AsyncEventHandler<ProjectLocationEventArgs> ProjectLoadingCanceledAsync;
        event AsyncEventHandler<ProjectEventArgs> ProjectLoadedAsync;

        event AsyncEventHandler<ProjectCancelEventArgs> ProjectSavingAsync;
        event AsyncEventHandler<ProjectErrorEventArgs> ProjectSavingFailedAsync;
        event AsyncEventHandler<ProjectEventArgs> ProjectSavingCanceledAsync;
        event AsyncEventHandler<ProjectEventArgs> ProjectSavedAsync;

        event AsyncEventHandler<ProjectCancelEventArgs> ProjectRefreshingAsync;
        event AsyncEventHandler<ProjectErrorEventArgs> ProjectRefreshingFailedAsync;
        event AsyncEventHandler<ProjectEventArgs> ProjectRefreshingCanceledAsync;
        event AsyncEventHandler<ProjectEventArgs> ProjectRefreshedAsync;
        event AsyncEventHandler<ProjectEventArgs> ProjectRefreshRequiredAsync;

        event AsyncEventHandler<ProjectCancelEventArgs> ProjectClosingAsync;
        event AsyncEventHandler<ProjectEventArgs> ProjectClosingCanceledAsync;
        event AsyncEventHandler<ProjectEventArgs> ProjectClosedAsync;

        event AsyncEventHandler<ProjectUpdatingCancelEventArgs> ProjectActivationAsync;
        event AsyncEventHandler<ProjectErrorEventArgs> ProjectActivationFailedAsync;
        event AsyncEventHandler<ProjectEventArgs> ProjectActivationCanceledAsync;
        event AsyncEventHandler<ProjectUpdatedEventArgs> ProjectActivatedAsync;

        Task InitializeAsync();

        Task<bool> LoadAsync(string location);

        Task<bool> LoadInactiveAsync(string location);

        Task<bool> SaveAsync(IProject project = null, string location = null);

        Task<bool> RefreshAsync(IProject project = null);

        Task<bool> CloseAsync(IProject project = null);

        Task<bool> SetActiveProjectAsync(IProject project);
    }
}
