// Stand-in for Orc.ProjectManagement, written for this project; holds only the members the project calls.
using System;
using System.Threading.Tasks;
using Catel;
using Catel.Data;

namespace Orc.ProjectManagement
{
    /// <summary>
    /// Subscribes to every event of the project manager and forwards each to a virtual method.
    /// </summary>
    public abstract class ProjectWatcherBase
    {
        protected ProjectWatcherBase(IProjectManager projectManager)
        {
            Argument.IsNotNull(nameof(projectManager), projectManager);

            ProjectManager = projectManager;

            projectManager.ProjectLoadingAsync += (s, e) => OnLoadingAsync(e);
            projectManager.ProjectLoadingFailedAsync += (s, e) => OnLoadingFailedAsync(e.Location, e.Exception, e.ValidationContext);
            projectManager.ProjectLoadingCanceledAsync += (s, e) => OnLoadingCanceledAsync(e.Location);
            projectManager.ProjectLoadedAsync += (s, e) => OnLoadedAsync(e.Project);

            projectManager.ProjectSavingAsync += (s, e) => OnSavingAsync(e);
            projectManager.ProjectSavingFailedAsync += (s, e) => OnSavingFailedAsync(e.Project, e.Exception);
            projectManager.ProjectSavingCanceledAsync += (s, e) => OnSavingCanceledAsync(e.Project);
            projectManager.ProjectSavedAsync += (s, e) => OnSavedAsync(e.Project);

            projectManager.ProjectRefreshingAsync += (s, e) => OnRefreshingAsync(e);
            projectManager.ProjectRefreshingFailedAsync += (s, e) => OnRefreshingFailedAsync(e.Project, e.Exception, e.ValidationContext);
            projectManager.ProjectRefreshingCanceledAsync += (s, e) => OnRefreshingCanceledAsync(e.Project);
            projectManager.ProjectRefreshedAsync += (s, e) => OnRefreshedAsync(e.Project);
            projectManager.ProjectRefreshRequiredAsync += (s, e) => OnRefreshRequiredAsync(e.Project);

            projectManager.ProjectClosingAsync += (s, e) => OnClosingAsync(e);
            projectManager.ProjectClosingCanceledAsync += (s, e) => OnClosingCanceledAsync(e.Project);
            projectManager.ProjectClosedAsync += (s, e) => OnClosedAsync(e.Project);

            projectManager.ProjectActivationAsync += (s, e) => OnActivationAsync(e);
            projectManager.ProjectActivationFailedAsync += (s, e) => OnActivationFailedAsync(e.Project, e.Exception);
            projectManager.ProjectActivationCanceledAsync += (s, e) => OnActivationCanceledAsync(e.Project);
            projectManager.ProjectActivatedAsync += (s, e) => OnActivatedAsync(e.OldProject, e.NewProject);
        }

        protected IProjectManager ProjectManager { get; }

        protected virtual Task OnLoadingAsync(ProjectCancelEventArgs e) => Task.CompletedTask;

        protected virtual Task OnLoadingFailedAsync(string location, Exception exception, IValidationContext validationContext) => Task.CompletedTask;

        protected virtual Task OnLoadingCanceledAsync(string location) => Task.CompletedTask;

        protected virtual Task OnLoadedAsync(IProject project) => Task.CompletedTask;

        protected virtual Task OnSavingAsync(ProjectCancelEventArgs e) => Task.CompletedTask;

        protected virtual Task OnSavingFailedAsync(IProject project, Exception exception) => Task.CompletedTask;

        protected virtual Task OnSavingCanceledAsync(IProject project) => Task.CompletedTask;

        protected virtual Task OnSavedAsync(IProject project) => Task.CompletedTask;

        protected virtual Task OnRefreshingAsync(ProjectCancelEventArgs e) => Task.CompletedTask;

        protected virtual Task OnRefreshingFailedAsync(IProject project, Exception exception, IValidationContext validationContext) => Task.CompletedTask;

        protected virtual Task OnRefreshingCanceledAsync(IProject project) => Task.CompletedTask;

        protected virtual Task OnRefreshedAsync(IProject project) => Task.CompletedTask;

        protected virtual Task OnRefreshRequiredAsync(IProject project) => Task.CompletedTask;

        protected virtual Task OnClosingAsync(ProjectCancelEventArgs e) => Task.CompletedTask;

        protected virtual Task OnClosingCanceledAsync(IProject project) => Task.CompletedTask;

        protected virtual Task OnClosedAsync(IProject project) => Task.CompletedTask;

        protected virtual Task OnActivationAsync(ProjectUpdatingCancelEventArgs e) => Task.CompletedTask;

        protected virtual Task OnActivationFailedAsync(IProject project, Exception exception) => Task.CompletedTask;

        protected virtual Task OnActivationCanceledAsync(IProject project) => Task.CompletedTask;

        protected virtual Task OnActivatedAsync(IProject oldProject, IProject newProject) => Task.CompletedTask;
    }
}
