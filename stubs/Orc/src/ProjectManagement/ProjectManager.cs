// Stand-in for Orc.ProjectManagement, written for this project; holds only the members the project calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Catel;
using Catel.Data;
using Catel.IoC;
using Catel.Logging;

namespace Orc.ProjectManagement
{
    /// <summary>
    /// Loads, saves, refreshes, activates and closes projects through the registered readers and
    /// writers, raising the cancelable "-ing" events first and the result events after.
    /// </summary>
    public class ProjectManager : IProjectManager
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ProjectManager));

        private readonly IProjectValidator _projectValidator;
        private readonly IProjectUpgrader _projectUpgrader;
        private readonly IProjectRefresherSelector _projectRefresherSelector;
        private readonly IProjectSerializerSelector _projectSerializerSelector;
        private readonly IProjectInitializer _projectInitializer;
        private readonly IProjectManagementInitializationService _projectManagementInitializationService;
        private readonly IProjectStateService _projectStateService;
        private readonly List<IProject> _projects = new List<IProject>();
        private readonly Dictionary<string, IProjectRefresher> _refreshers = new Dictionary<string, IProjectRefresher>(StringComparer.OrdinalIgnoreCase);
        private int _loadingCount;
        private bool _isInitialized;

        public ProjectManager(IProjectValidator projectValidator, IProjectUpgrader projectUpgrader, IProjectRefresherSelector projectRefresherSelector,
            IProjectSerializerSelector projectSerializerSelector, IProjectInitializer projectInitializer, IProjectManagementConfigurationService projectManagementConfigurationService,
            IProjectManagementInitializationService projectManagementInitializationService, IProjectStateService projectStateService)
        {
            Argument.IsNotNull(nameof(projectValidator), projectValidator);
            Argument.IsNotNull(nameof(projectUpgrader), projectUpgrader);
            Argument.IsNotNull(nameof(projectRefresherSelector), projectRefresherSelector);
            Argument.IsNotNull(nameof(projectSerializerSelector), projectSerializerSelector);
            Argument.IsNotNull(nameof(projectInitializer), projectInitializer);
            Argument.IsNotNull(nameof(projectManagementConfigurationService), projectManagementConfigurationService);
            Argument.IsNotNull(nameof(projectManagementInitializationService), projectManagementInitializationService);
            Argument.IsNotNull(nameof(projectStateService), projectStateService);

            _projectValidator = projectValidator;
            _projectUpgrader = projectUpgrader;
            _projectRefresherSelector = projectRefresherSelector;
            _projectSerializerSelector = projectSerializerSelector;
            _projectInitializer = projectInitializer;
            _projectManagementInitializationService = projectManagementInitializationService;
            _projectStateService = projectStateService;

            ProjectManagementType = projectManagementConfigurationService.GetProjectManagementType();
        }

        public IEnumerable<IProject> Projects
        {
            get
            {
                lock (_projects)
                {
                    return _projects.ToArray();
                }
            }
        }

        public IProject ActiveProject { get; private set; }

        public ProjectManagementType ProjectManagementType { get; }

        public bool IsLoading => _loadingCount > 0;

        public event AsyncEventHandler<ProjectCancelEventArgs> ProjectLoadingAsync;
        public event AsyncEventHandler<ProjectLocationEventArgs> ProjectLoadingFailedAsync;
        public event AsyncEventHandler<ProjectLocationEventArgs> ProjectLoadingCanceledAsync;
        public event AsyncEventHandler<ProjectEventArgs> ProjectLoadedAsync;

        public event AsyncEventHandler<ProjectCancelEventArgs> ProjectSavingAsync;
        public event AsyncEventHandler<ProjectErrorEventArgs> ProjectSavingFailedAsync;
        public event AsyncEventHandler<ProjectEventArgs> ProjectSavingCanceledAsync;
        public event AsyncEventHandler<ProjectEventArgs> ProjectSavedAsync;

        public event AsyncEventHandler<ProjectCancelEventArgs> ProjectRefreshingAsync;
        public event AsyncEventHandler<ProjectErrorEventArgs> ProjectRefreshingFailedAsync;
        public event AsyncEventHandler<ProjectEventArgs> ProjectRefreshingCanceledAsync;
        public event AsyncEventHandler<ProjectEventArgs> ProjectRefreshedAsync;
        public event AsyncEventHandler<ProjectEventArgs> ProjectRefreshRequiredAsync;

        public event AsyncEventHandler<ProjectCancelEventArgs> ProjectClosingAsync;
        public event AsyncEventHandler<ProjectEventArgs> ProjectClosingCanceledAsync;
        public event AsyncEventHandler<ProjectEventArgs> ProjectClosedAsync;

        public event AsyncEventHandler<ProjectUpdatingCancelEventArgs> ProjectActivationAsync;
        public event AsyncEventHandler<ProjectErrorEventArgs> ProjectActivationFailedAsync;
        public event AsyncEventHandler<ProjectEventArgs> ProjectActivationCanceledAsync;
        public event AsyncEventHandler<ProjectUpdatedEventArgs> ProjectActivatedAsync;

        public virtual async Task InitializeAsync()
        {
            if (_isInitialized)
            {
                return;
            }

            _isInitialized = true;
            _projectManagementInitializationService.Initialize(this);

            foreach (var location in (await _projectInitializer.GetInitialLocationsAsync()).Where(x => !string.IsNullOrWhiteSpace(x)))
            {
                await LoadAsync(location);
            }
        }

        public Task<bool> LoadAsync(string location) => LoadAsync(location, true);

        public Task<bool> LoadInactiveAsync(string location) => LoadAsync(location, false);

        public async Task<bool> SaveAsync(IProject project = null, string location = null)
        {
            project ??= ActiveProject;
            if (project is null)
            {
                Log.Warning("No project to save");
                return false;
            }

            location ??= project.Location;

            var cancelEventArgs = new ProjectCancelEventArgs(project);
            await ProjectSavingAsync.SafeInvokeAsync(this, cancelEventArgs);
            if (cancelEventArgs.Cancel)
            {
                Log.Debug("Saving of project '{0}' canceled", location);
                await ProjectSavingCanceledAsync.SafeInvokeAsync(this, new ProjectEventArgs(project));
                return false;
            }

            var refresher = GetRefresher(project.Location);
            var wasSubscribed = refresher?.IsSubscribed ?? false;
            refresher?.Unsubscribe();

            SetState(project.Location, x => x.IsSaving = true);
            try
            {
                var saved = await WriteProjectAsync(project, location);
                if (!saved)
                {
                    await ProjectSavingFailedAsync.SafeInvokeAsync(this, new ProjectErrorEventArgs(project, null, new ValidationContext()));
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Failed to save project to '{0}'", location);
                await ProjectSavingFailedAsync.SafeInvokeAsync(this, new ProjectErrorEventArgs(project, ex, new ValidationContext()));
                return false;
            }
            finally
            {
                SetState(project.Location, x => x.IsSaving = false);
                if (wasSubscribed)
                {
                    refresher.Subscribe();
                }
            }

            (project as ProjectBase)?.ClearIsDirty();
            await ProjectSavedAsync.SafeInvokeAsync(this, new ProjectEventArgs(project));
            return true;
        }

        public async Task<bool> RefreshAsync(IProject project = null)
        {
            project ??= ActiveProject;
            if (project is null)
            {
                return false;
            }

            var location = project.Location;
            var isActive = ReferenceEquals(project, ActiveProject);

            var cancelEventArgs = new ProjectCancelEventArgs(project);
            await ProjectRefreshingAsync.SafeInvokeAsync(this, cancelEventArgs);
            if (cancelEventArgs.Cancel)
            {
                await ProjectRefreshingCanceledAsync.SafeInvokeAsync(this, new ProjectEventArgs(project));
                return false;
            }

            SetState(location, x => x.IsRefreshing = true);
            if (isActive)
            {
                _projectStateService.SetIsRefreshingActiveProject(true);
            }

            try
            {
                IProject newProject;
                var validationContext = new ValidationContext();
                try
                {
                    newProject = await ReadProjectAsync(location);
                    if (newProject is not null)
                    {
                        validationContext.SynchronizeWithContext(await _projectValidator.ValidateProjectAsync(newProject));
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "Failed to refresh project '{0}'", location);
                    await ProjectRefreshingFailedAsync.SafeInvokeAsync(this, new ProjectErrorEventArgs(project, ex, validationContext));
                    return false;
                }

                if (newProject is null || validationContext.HasErrors)
                {
                    await ProjectRefreshingFailedAsync.SafeInvokeAsync(this, new ProjectErrorEventArgs(project, null, validationContext));
                    return false;
                }

                lock (_projects)
                {
                    var index = _projects.IndexOf(project);
                    if (index >= 0)
                    {
                        _projects[index] = newProject;
                    }
                    else
                    {
                        _projects.Add(newProject);
                    }
                }

                if (isActive)
                {
                    SetState(location, x => x.IsActivating = true);
                    try
                    {
                        await ActivateAsync(project, newProject, true);
                    }
                    finally
                    {
                        SetState(location, x => x.IsActivating = false);
                    }
                }

                await ProjectRefreshedAsync.SafeInvokeAsync(this, new ProjectEventArgs(newProject));
                return true;
            }
            finally
            {
                SetState(location, x => x.IsRefreshing = false);
                if (isActive)
                {
                    _projectStateService.SetIsRefreshingActiveProject(false);
                }
            }
        }

        public async Task<bool> CloseAsync(IProject project = null)
        {
            project ??= ActiveProject;
            if (project is null)
            {
                return false;
            }

            var cancelEventArgs = new ProjectCancelEventArgs(project);
            await ProjectClosingAsync.SafeInvokeAsync(this, cancelEventArgs);
            if (cancelEventArgs.Cancel)
            {
                await ProjectClosingCanceledAsync.SafeInvokeAsync(this, new ProjectEventArgs(project));
                return false;
            }

            SetState(project.Location, x => x.IsClosing = true);
            try
            {
                if (ReferenceEquals(project, ActiveProject))
                {
                    var next = Projects.LastOrDefault(x => !ReferenceEquals(x, project));
                    if (!await ActivateAsync(project, next, false))
                    {
                        await ProjectClosingCanceledAsync.SafeInvokeAsync(this, new ProjectEventArgs(project));
                        return false;
                    }
                }

                lock (_projects)
                {
                    _projects.Remove(project);
                }

                RemoveRefresher(project.Location);
                ResolveActivationHistoryService()?.Forget(project);
            }
            finally
            {
                SetState(project.Location, x => x.IsClosing = false);
            }

            await ProjectClosedAsync.SafeInvokeAsync(this, new ProjectEventArgs(project));
            return true;
        }

        public Task<bool> SetActiveProjectAsync(IProject project) => ActivateAsync(ActiveProject, project, false);

        protected virtual async Task<IProject> ReadProjectAsync(string location)
        {
            var reader = _projectSerializerSelector.GetReader(location);
            if (reader is null)
            {
                throw Log.ErrorAndCreateException<InvalidOperationException>("No project reader for location '{0}'", location);
            }

            return await reader.ReadAsync(location);
        }

        protected virtual async Task<bool> WriteProjectAsync(IProject project, string location)
        {
            var writer = _projectSerializerSelector.GetWriter(location);
            if (writer is null)
            {
                throw Log.ErrorAndCreateException<InvalidOperationException>("No project writer for location '{0}'", location);
            }

            return await writer.WriteAsync(project, location);
        }

        private async Task<bool> LoadAsync(string location, bool activate)
        {
            Argument.IsNotNullOrWhitespace(nameof(location), location);

            var existing = Projects.FirstOrDefault(x => string.Equals(x.Location, location, StringComparison.OrdinalIgnoreCase));
            if (existing is not null)
            {
                return !activate || await SetActiveProjectAsync(existing);
            }

            _loadingCount++;
            SetState(location, x => x.IsLoading = true);
            try
            {
                var cancelEventArgs = new ProjectCancelEventArgs(location);
                await ProjectLoadingAsync.SafeInvokeAsync(this, cancelEventArgs);
                if (cancelEventArgs.Cancel || !await _projectValidator.CanStartLoadingProjectAsync(location))
                {
                    Log.Debug("Loading of project '{0}' canceled", location);
                    await ProjectLoadingCanceledAsync.SafeInvokeAsync(this, new ProjectLocationEventArgs(location));
                    return false;
                }

                if (ProjectManagementType == ProjectManagementType.SingleDocument || ProjectManagementType == ProjectManagementType.SingleProject)
                {
                    foreach (var openProject in Projects)
                    {
                        if (!await CloseAsync(openProject))
                        {
                            await ProjectLoadingCanceledAsync.SafeInvokeAsync(this, new ProjectLocationEventArgs(location));
                            return false;
                        }
                    }
                }

                var validationContext = new ValidationContext();
                IProject project = null;
                try
                {
                    validationContext.SynchronizeWithContext(await _projectValidator.ValidateProjectBeforeLoadingAsync(location));
                    if (!validationContext.HasErrors)
                    {
                        if (await _projectUpgrader.RequiresUpgradeAsync(location))
                        {
                            location = await _projectUpgrader.UpgradeAsync(location);
                        }

                        project = await ReadProjectAsync(location);
                        if (project is not null)
                        {
                            validationContext.SynchronizeWithContext(await _projectValidator.ValidateProjectAsync(project));
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "Failed to load project from '{0}'", location);
                    await ProjectLoadingFailedAsync.SafeInvokeAsync(this, new ProjectLocationEventArgs(location, ex, validationContext));
                    return false;
                }

                if (project is null || validationContext.HasErrors)
                {
                    Log.Warning("Project '{0}' could not be loaded", location);
                    await ProjectLoadingFailedAsync.SafeInvokeAsync(this, new ProjectLocationEventArgs(location, null, validationContext));
                    return false;
                }

                lock (_projects)
                {
                    _projects.Add(project);
                }

                AddRefresher(project.Location);
                await ProjectLoadedAsync.SafeInvokeAsync(this, new ProjectEventArgs(project));

                if (activate)
                {
                    await SetActiveProjectAsync(project);
                }

                return true;
            }
            finally
            {
                SetState(location, x => x.IsLoading = false);
                _loadingCount--;
            }
        }

        private async Task<bool> ActivateAsync(IProject oldProject, IProject newProject, bool isRefresh)
        {
            if (!isRefresh && ReferenceEquals(oldProject, newProject))
            {
                return true;
            }

            var cancelEventArgs = new ProjectUpdatingCancelEventArgs(oldProject, newProject, isRefresh);
            await ProjectActivationAsync.SafeInvokeAsync(this, cancelEventArgs);
            if (cancelEventArgs.Cancel)
            {
                await ProjectActivationCanceledAsync.SafeInvokeAsync(this, new ProjectEventArgs(newProject));
                return false;
            }

            try
            {
                ActiveProject = newProject;
                ResolveActivationHistoryService()?.Remember(newProject);
                await ProjectActivatedAsync.SafeInvokeAsync(this, new ProjectUpdatedEventArgs(oldProject, newProject, isRefresh));
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Failed to activate project '{0}'", newProject?.Location);
                await ProjectActivationFailedAsync.SafeInvokeAsync(this, new ProjectErrorEventArgs(newProject, ex, new ValidationContext()));
                return false;
            }

            return true;
        }

        private void SetState(string location, Action<ProjectState> update)
        {
            var state = _projectStateService.GetProjectState(location);
            update(state);
            _projectStateService.UpdateProjectState(state);
        }

        private static IProjectActivationHistoryService ResolveActivationHistoryService()
        {
            var serviceLocator = ServiceLocator.Default;
            return serviceLocator.IsTypeRegistered<IProjectActivationHistoryService>() ? serviceLocator.ResolveType<IProjectActivationHistoryService>() : null;
        }

        private IProjectRefresher GetRefresher(string location)
        {
            lock (_refreshers)
            {
                return location is not null && _refreshers.TryGetValue(location, out var refresher) ? refresher : null;
            }
        }

        private void AddRefresher(string location)
        {
            var refresher = _projectRefresherSelector.GetProjectRefresher(location);
            if (refresher is null)
            {
                return;
            }

            RemoveRefresher(location);
            refresher.Updated += OnProjectRefresherUpdated;
            refresher.Subscribe();

            lock (_refreshers)
            {
                _refreshers[location] = refresher;
            }
        }

        private void RemoveRefresher(string location)
        {
            var refresher = GetRefresher(location);
            if (refresher is null)
            {
                return;
            }

            refresher.Updated -= OnProjectRefresherUpdated;
            refresher.Unsubscribe();

            lock (_refreshers)
            {
                _refreshers.Remove(location);
            }
        }

        private async void OnProjectRefresherUpdated(object sender, ProjectLocationEventArgs e)
        {
            var project = Projects.FirstOrDefault(x => string.Equals(x.Location, e.Location, StringComparison.OrdinalIgnoreCase));
            if (project is null)
            {
                return;
            }

            try
            {
                await ProjectRefreshRequiredAsync.SafeInvokeAsync(this, new ProjectEventArgs(project));
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Failed to report the change of project '{0}'", e.Location);
            }
        }
    }
}
