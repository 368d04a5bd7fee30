// Stand-in for Orc.ProjectManagement's project-aware view model base, written for this project; holds only the members the project calls.
using Catel;
using Catel.MVVM;
using Catel.Services;

namespace Orc.ProjectManagement.ViewModels
{
    public abstract class ProjectAwareViewModelBase : ViewModelBase
    {
        protected readonly IProjectManager _projectManager;
        protected readonly IProjectStateService _projectStateService;
        protected readonly IDispatcherService _dispatcherService;

        protected ProjectAwareViewModelBase(IProjectManager projectManager, IProjectStateService projectStateService, IDispatcherService dispatcherService)
        {
            Argument.IsNotNull(nameof(projectManager), projectManager);
            Argument.IsNotNull(nameof(projectStateService), projectStateService);
            Argument.IsNotNull(nameof(dispatcherService), dispatcherService);

            _projectManager = projectManager;
            _projectStateService = projectStateService;
            _dispatcherService = dispatcherService;
        }

        /// <summary>
        /// Whether the active project is being refreshed right now.
        /// </summary>
        protected bool IsActiveProjectRefreshing => _projectStateService.IsRefreshingActiveProject;
    }
}
