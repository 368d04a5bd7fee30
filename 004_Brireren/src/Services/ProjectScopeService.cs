/*
 * Raises ScopeChanged when project activation or a completed refresh changes the scope value.
 * Activation records the old scope and the activated event compares it with the new one. A refresh
 * sets a flag that suppresses both the recording and the comparison until the refresh ends, which
 * then compares. The base GetScope always returns null, so old and new stay equal and no event is
 * raised unless a subclass overrides GetScope.
 */
namespace Brireren.Services
{
    using System;
    using System.Threading.Tasks;
    using Catel;
    using Catel.Logging;
    using Orc.ProjectManagement;

    public class ProjectScopeService : IProjectScopeService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ProjectScopeService));

        protected readonly IProjectManager ProjectManager;
        private object _oldScope;
        /// <summary>
        /// True from the refreshing event until a refresh is cancelled, fails or completes, or until
        /// an activation during the refresh brings a non-null project.
        /// </summary>
        private bool _isRefreshing;

        public ProjectScopeService(IProjectManager projectManager)
        {
            Argument.IsNotNull(() => projectManager);

            ProjectManager = projectManager;
            ProjectManager.ProjectRefreshingAsync += OnProjectRefreshingAsync;
            ProjectManager.ProjectRefreshingCanceledAsync += OnProjectRefreshingCanceledAsync;
            ProjectManager.ProjectRefreshingFailedAsync += OnProjectRefreshingFailedAsync;
            ProjectManager.ProjectRefreshedAsync += OnProjectRefreshedAsync;
            ProjectManager.ProjectActivationAsync += OnProjectActivationAsync;
            ProjectManager.ProjectActivatedAsync += OnProjectActivatedAsync;
        }

        /// <summary>
        /// Subclasses decide what a scope is for a project; the project passed in can be null when
        /// nothing is active.
        /// </summary>
        public virtual object GetScope(IProject project)
        {
            return null;
        }

        public object GetScope()
        {
            return GetScope(ProjectManager.ActiveProject);
        }

        private Task OnProjectRefreshingAsync(object sender, ProjectCancelEventArgs e)
        {
            _isRefreshing = true;
            return Task.CompletedTask;
        }

        private Task OnProjectRefreshingCanceledAsync(object sender, ProjectEventArgs e)
        {
            _isRefreshing = false;
            UpdateScope();

            return Task.CompletedTask;
        }

        private Task OnProjectRefreshingFailedAsync(object sender, ProjectErrorEventArgs e)
        {
            _isRefreshing = false;
            UpdateScope();

            return Task.CompletedTask;
        }

        private Task OnProjectRefreshedAsync(object sender, ProjectEventArgs e)
        {
            _isRefreshing = false;
            UpdateScope();

            return Task.CompletedTask;
        }

        private Task OnProjectActivationAsync(object sender, ProjectUpdatingCancelEventArgs e)
        {
            if (!_isRefreshing)
            {
                // During a refresh the scope recorded before the refresh is kept, so the refresh's
                // own unload and reload do not overwrite it.
                _oldScope = GetScope();
            }
            return Task.CompletedTask;
        }

        private Task OnProjectActivatedAsync(object sender, ProjectUpdatedEventArgs e)
        {
            // This runs before the flag is cleared. During a refresh, both the activation with a
            // null project and the one with the reloaded project are therefore suppressed, and the
            // completed refresh compares instead.
            UpdateScope();

            if (_isRefreshing)
            {
                _isRefreshing = e.NewProject is null;
            }

            return Task.CompletedTask;
        }

        private void UpdateScope()
        {
            if (_isRefreshing)
            {
                Log.Debug("Scope updates are suspended because of project refresh");
                return;
            }

            var oldScope = _oldScope;
            var newScope = GetScope();

            // Equal scopes raise nothing. The recorded scope is not updated here and changes only
            // at the next activation.
            if (Catel.ObjectHelper.AreEqual(oldScope, newScope))
            {
                return;
            }

            Log.Debug($"Project scope has changed from '{oldScope}' to '{newScope}'");
            ScopeChanged?.Invoke(this, new ScopeChangedEventArgs(oldScope, newScope));
        }

        public event EventHandler<ScopeChangedEventArgs> ScopeChanged;
    }
}
