// Stand-in for Orc.ProjectManagement, written for this project; holds only the members the project calls.
using System;
using System.Threading.Tasks;
using Catel.Data;

namespace Orc.ProjectManagement
{
    /// <summary>
    /// Hooks for every step of the project manager's workflow; each does nothing (and allows the
    /// step) unless overridden.
    /// </summary>
    public abstract class ProjectManagerWorkflowItemBase
    {
        public virtual Task<bool> LoadingAsync(string location) => Task.FromResult(true);

        public virtual Task LoadingFailedAsync(string location, Exception exception, IValidationContext validationContext) => Task.CompletedTask;

        public virtual Task LoadingCanceledAsync(string location) => Task.CompletedTask;

        public virtual Task LoadedAsync(IProject project) => Task.CompletedTask;

        public virtual Task<bool> SavingAsync(IProject project) => Task.FromResult(true);

        public virtual Task SavingFailedAsync(IProject project, Exception exception, IValidationContext validationContext) => Task.CompletedTask;

        public virtual Task SavingCanceledAsync(IProject project) => Task.CompletedTask;

        public virtual Task SavedAsync(IProject project) => Task.CompletedTask;

        public virtual Task<bool> RefreshingAsync(IProject project) => Task.FromResult(true);

        public virtual Task RefreshingFailedAsync(IProject project, Exception exception, IValidationContext validationContext) => Task.CompletedTask;

        public virtual Task RefreshingCanceledAsync(IProject project) => Task.CompletedTask;

        public virtual Task RefreshedAsync(IProject project) => Task.CompletedTask;

        public virtual Task<bool> ClosingAsync(IProject project) => Task.FromResult(true);

        public virtual Task ClosingCanceledAsync(IProject project) => Task.CompletedTask;

        public virtual Task ClosedAsync(IProject project) => Task.CompletedTask;

        public virtual Task<bool> ActivationAsync(IProject oldProject, IProject newProject, bool isRefresh) => Task.FromResult(true);

        public virtual Task ActivationFailedAsync(IProject project, Exception exception, IValidationContext validationContext) => Task.CompletedTask;

        public virtual Task ActivationCanceledAsync(IProject project) => Task.CompletedTask;

        public virtual Task ActivatedAsync(IProject oldProject, IProject newProject) => Task.CompletedTask;
    }
}
