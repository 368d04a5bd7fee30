/*
 * Keeps each project's workspace layout in step with the project lifecycle. On load it registers a
 * workspace manager scoped to the project, points it at the project's workspaces directory, and
 * restores the last-used workspace. On activation, refresh and close it stores the current
 * workspace title in project settings, and can also keep an in-memory snapshot of provider state.
 * On close it removes the scoped registrations. The scope object from GetServiceLocatorScope keys
 * both the service locator registrations and the snapshot dictionary, so RegisterTypes must run
 * for a scope before anything resolves IWorkspaceManager there. Work that touches workspaces is
 * marshaled through the dispatcher service.
 */
namespace Brireren.ProjectManagement
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Catel;
    using Catel.IoC;
    using Catel.Logging;
    using Catel.MVVM;
    using Catel.Services;
    using Brireren.Services;
    using Brireren.WorkspaceManagement;
    using Orc.ProjectManagement;
    using Orc.WorkspaceManagement;
    using WorkspacesStorageService = Brireren.WorkspaceManagement.WorkspacesStorageService;

    public abstract class WorkspaceManagementProjectWorkflowItemBase : ProjectSettingsProjectWorkflowItemBase
    {
        #region Fields
        private readonly ILog _log;

        protected readonly IProjectManager _projectManager;

        private readonly IProjectStateService _projectStateService;

        private readonly ISaveWorkspaceChangesService _saveWorkspaceChangesService;

        private readonly IDispatcherService _dispatcherService;

        protected readonly IProjectSettingLocationService _projectSettingLocationService;

        protected readonly IServiceLocator _serviceLocator;

        /// <summary>
        /// Provider-state snapshots keyed by service locator scope. A null scope is stored under
        /// string.Empty, so every project that maps to a null scope shares one entry.
        /// RememberLastWorkspaceAsync writes these entries and RestoreLastWorkspaceAsync reads
        /// them. DisposeScope leaves them in place, so reopening a project that maps to the same
        /// scope reapplies its last snapshot.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<object, IWorkspace> _inMemoryWorkspaces = new System.Collections.Generic.Dictionary<object, Orc.WorkspaceManagement.IWorkspace>();

        #endregion
        #region Constructors
        protected WorkspaceManagementProjectWorkflowItemBase(IProjectManager projectManager,
            IProjectStateService projectStateService, IProjectSettingsService projectSettingsService,
            ISaveWorkspaceChangesService saveWorkspaceChangesService, IProjectScopeService projectScopeService,
            IProjectSettingLocationService projectSettingLocationService, IServiceLocator serviceLocator)
            : base(projectSettingsService, projectScopeService)
        {
            Argument.IsNotNull(() => projectManager);
            Argument.IsNotNull(() => projectStateService);
            Argument.IsNotNull(() => saveWorkspaceChangesService);
            Argument.IsNotNull(() => projectScopeService);
            Argument.IsNotNull(() => projectSettingLocationService);
            Argument.IsNotNull(() => serviceLocator);

            _projectManager = projectManager;
            _projectStateService = projectStateService;
            _saveWorkspaceChangesService = saveWorkspaceChangesService;
            _projectSettingLocationService = projectSettingLocationService;
            _serviceLocator = serviceLocator;
            // The dispatcher service is resolved from the locator instead of being injected; every
            // UI-thread hop below goes through it.
            _dispatcherService = serviceLocator.ResolveType<IDispatcherService>();

            // Snapshots are on by default; set the property to false to restore by workspace title
            // only.
            CreateInMemoryWorkspaceBackups = true;

            // The logger is created for the concrete runtime type, so messages carry the derived
            // class name.
            _log = LogManager.GetLogger(GetType());
            _log.DebugIfAttached($"[Id = {UniqueIdentifier}] Creating new instance");
        }
        #endregion

        #region Properties
        /// <summary>
        /// When true, remembering captures provider state into _inMemoryWorkspaces, and restoring
        /// reapplies that state after picking the workspace by title, so layout changes that were
        /// not saved survive a project switch.
        /// </summary>
        public bool CreateInMemoryWorkspaceBackups { get; set; }
        /// <summary>
        /// When false, a null project makes initialize, remember and restore return early. When
        /// true, they run with whatever scope GetServiceLocatorScope gives for null.
        /// </summary>
        public bool ManageScopesWhenNoProjectsAreLoaded { get; set; }
        #endregion
        #region Methods
        public override async Task LoadedAsync(IProject project)
        {
            await base.LoadedAsync(project);

            // During a refresh the scoped workspace manager is left as it is, and ActivatedAsync
            // later reapplies the workspace.
            if (_projectStateService.IsRefreshingActiveProject)
            {
                _log.DebugIfAttached($"[Id = {UniqueIdentifier}] Suspended workspace manager initialization, currently refreshing a project");
                return;
            }

            // Initialization already calls RestoreLastWorkspaceAsync when it reconfigures the
            // manager. The restore here therefore runs once when the manager was already set up
            // for this directory, and twice otherwise.
            await _dispatcherService.InvokeTaskAsync(async () =>
            {
                await InitializeWorkspaceManagerAndApplyWorkspaceAsync(project);
                await RestoreLastWorkspaceAsync(project);
            });
        }

        /// <summary>
        /// Stores the outgoing project's workspace before the switch. If that fails, this returns
        /// false without consulting the base, and the new project is never looked at here.
        /// </summary>
        public override async Task<bool> ActivationAsync(IProject oldProject, IProject newProject, bool isRefresh)
        {
            try
            {
                if (oldProject is not null)
                {
                    _log.DebugIfAttached($"[Id = {UniqueIdentifier}] Remembering last workspace on project activation '{oldProject.Location}'");

                    await RememberLastWorkspaceAsync(oldProject);

                    _log.DebugIfAttached($"[Id = {UniqueIdentifier}] Remembered last workspace on project activation '{oldProject.Location}'");
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"[Id = {UniqueIdentifier}] Failed to remember last workspace on project activation '{oldProject?.Location ?? string.Empty}'");
                return false;
            }

            return await base.ActivationAsync(oldProject, newProject, isRefresh);
        }

        public override async Task<bool> RefreshingAsync(IProject project)
        {
            // A false result from the base stops the refresh before any workspace is stored or
            // saved.
            if (!await base.RefreshingAsync(project))
            {
                return false;
            }

            _log.DebugIfAttached($"[Id = {UniqueIdentifier}] Project is refreshing, remembering last workspace");

            // The result of remembering and saving decides whether the refresh may continue.
            return await RememberLatestAndSaveAsync(project);
        }

        public override async Task<bool> ClosingAsync(IProject project)
        {
            if (! await base.ClosingAsync(project))
            {
                return false;
            }

            _log.DebugIfAttached($"[Id = {UniqueIdentifier}] Project is closing, remembering last workspace");

            // Same sequence as RefreshingAsync: the base can block the close first, then the save
            // result decides.
            return await RememberLatestAndSaveAsync(project);
        }

        private async Task<bool> RememberLatestAndSaveAsync(IProject project)
        {
            // A null location is turned into an empty string so the log messages below always have
            // text.
            var projectLocation = project.Location ?? string.Empty;

            // BeginInvoke takes an async lambda that returns to its caller at its first await. The
            // TaskCompletionSource lets this method wait for the lambda to finish and get its
            // result.
            var tcs = new TaskCompletionSource<bool>();

            _dispatcherService.BeginInvoke(async () =>
            {
                try
                {
                    _log.DebugIfAttached($"[Id = {UniqueIdentifier}] remembering latest workspace and saving it for project '{projectLocation}'");

                    await RememberLastWorkspaceAsync(project);

                    // Now that we are the last thing happening in any closing method, save any changes
                    // automatically here
                    var result = await EnsureWorkspaceSavedAsync(project);

                    _log.DebugIfAttached($"[Id = {UniqueIdentifier}] remembered latest workspace and saved it for project '{projectLocation}'");

                    tcs.SetResult(result);
                }
                catch(Exception ex)
                {
                    _log.Error(ex, $"[Id = {UniqueIdentifier}] Failed to remember latest workspace and save it for project '{projectLocation}'");
                    // Without this catch an exception would escape the void lambda, the
                    // TaskCompletionSource would never complete, and the caller's await would
                    // hang. Failure is reported as false instead.
                    tcs.SetResult(false);
                }
            }, true);

            return await tcs.Task;
        }

        public override Task ClosedAsync(IProject project)
        {
            // The scope is looked up again from the project, so it must map to the same scope it
            // had when RegisterTypes ran on load.
            var scope = GetServiceLocatorScope(project);

            DisposeScope(scope);

            return base.ClosedAsync(project);
        }

        public override async Task ActivatedAsync(IProject oldProject, IProject newProject)
        {
            await base.ActivatedAsync(oldProject, newProject);

            // A null new project means nothing is active, so there is no scoped manager to apply.
            if (newProject is null)
            {
                return;
            }

            _log.DebugIfAttached($"[Id = {UniqueIdentifier}] Project is activated, applying workspace");

            // Re-pushes the manager's current workspace through every provider, in order, one at a
            // time.
            await EnsureWorkspaceAppliedAsync(newProject);
        }

        /// <summary>
        /// Initializes the workspace manager. This will perform actions you normally want to perform
        /// before applying the last workspace.
        /// </summary>
        /// <param name="workspaceManager">The workspace manager.</param>
        protected abstract Task InitializeWorkspaceManagerAsync(IWorkspaceManager workspaceManager);

        /// <summary>
        /// Hook that DisposeScope calls before the scope's registrations are removed. It receives
        /// null when no manager was registered for the scope.
        /// </summary>
        protected virtual void ReleaseWorkspaceManager(IWorkspaceManager workspaceManager)
        {
        }

        public virtual void RegisterTypes(object scope)
        {

            // A null scope gets no registrations, and ResolveWorkspaceManager then returns null
            // for it.
            if(scope is null)
            {
                return;
            }

            // Registration is tagged with the scope and skipped if already present, so repeated
            // loads reuse the same instances until DisposeScope removes them.
            _serviceLocator.RegisterTypeIfNotYetRegisteredWithTag<IWorkspacesStorageService, WorkspacesStorageService>(scope);

            // The cast to the concrete type reaches its settable Scope, which holds a string. For
            // a string scope such as "p1", the first call sets it and later calls see it as equal
            // and skip the assignment. For a non-string scope the comparison may not match, and
            // the assignment simply repeats.
            var workspacesStorageService = (WorkspacesStorageService)_serviceLocator.ResolveType<IWorkspacesStorageService>(scope);
            if (!ObjectHelper.AreEqual(workspacesStorageService.Scope, scope))
            {
                workspacesStorageService.Scope = scope?.ToString();
            }

            _serviceLocator.RegisterTypeIfNotYetRegisteredWithTag<IWorkspaceManager, Orc.WorkspaceManagement.WorkspaceManager>(scope);

            var workspaceManager = _serviceLocator.ResolveType<IWorkspaceManager>(scope);
            // Scope is assigned only when it differs, so a manager that already has this scope is
            // left untouched.
            if (!ObjectHelper.AreEqual(workspaceManager.Scope, scope))
            {
                workspaceManager.Scope = scope;
            }
        }

        /// <summary>
        /// Returns null for a null scope or when nothing is registered under it. Callers must
        /// handle null.
        /// </summary>
        public virtual IWorkspaceManager ResolveWorkspaceManager(IProject project, object scope)
        {
            if (scope is null)
            {
                return null;
            }

            if (_serviceLocator.IsTypeRegistered<IWorkspaceManager>(scope))
            {
                var workspaceManager = _serviceLocator.ResolveType<IWorkspaceManager>(scope);
                return workspaceManager;
            }

            return null;
        }

        protected async Task EnsureWorkspaceAppliedAsync(IProject project)
        {
            var scope = GetServiceLocatorScope(project);
            // Resolves without checking registration, so RegisterTypes must already have run for
            // this project's scope.
            var workspaceManager = _serviceLocator.ResolveType<IWorkspaceManager>(scope);

            var workspace = workspaceManager.Workspace;

            foreach (var provider in workspaceManager.Providers)
            {
                await provider.ApplyWorkspaceAsync(workspace);
            }
        }

        public virtual async Task RestoreLastWorkspaceAsync(IProject project)
        {
            // The guard matches the one in RememberLastWorkspaceAsync, so restore and remember
            // skip the same cases.
            if (project is null && !ManageScopesWhenNoProjectsAreLoaded)
            {
                _log.DebugIfAttached($"[Id = {UniqueIdentifier}] Not restoring last workspace, project is null in a project-aware application");
                return;
            }

            var scope = GetServiceLocatorScope(project);
            var workspaceManager = _serviceLocator.ResolveType<IWorkspaceManager>(scope);

            var configurationKey = GetConfigurationKey("Project.LastWorkspace");
            // The stored title defaults to "Default" when the setting is absent.
            var lastWorkspaceTitle = await _projectSettingsService.GetValueAsync(project?.Location, configurationKey, "Default");

            // Workspaces are copied once so all three lookups below see the same list.
            var workspaces = workspaceManager.Workspaces.ToArray();
            // Example: stored title "Analysis" with workspaces [Default, Analysis] selects
            // Analysis. A stored "Gone" falls back to Default. With no Default, the first
            // workspace is used. With an empty list nothing is selected.
            var workspaceToApply = workspaces.FirstOrDefault(ws => string.Equals(ws.Title, lastWorkspaceTitle)) ?? // try to use the one defined by the project
                                   workspaces.FirstOrDefault(x => string.Equals(x.Title, "Default")) ?? // next, fall back to the default workspace
                                   workspaces.FirstOrDefault(); // can be null if there are no workspaces at all

            if (workspaceToApply != null)
            {
                _log.DebugIfAttached($"[Id = {UniqueIdentifier}] Restoring '{workspaceToApply?.Title}' as workspace for scope '{scope}' using config key '{configurationKey}'");
                await workspaceManager.SetWorkspaceAsync(workspaceToApply);
            }

            if (CreateInMemoryWorkspaceBackups)
            {
                // The snapshot is applied after the workspace is selected by title, so provider
                // state captured at the last remember overrides what the stored workspace holds.
                if (_inMemoryWorkspaces.TryGetValue(scope ?? string.Empty, out var inMemoryWorkspace))
                {
                    await workspaceManager.ApplyWorkspaceUsingProvidersAsync(inMemoryWorkspace);
                }
            }
        }

        protected virtual async Task RememberLastWorkspaceAsync(IProject project)
        {
            if (project is null && !ManageScopesWhenNoProjectsAreLoaded)
            {
                _log.DebugIfAttached($"[Id = {UniqueIdentifier}] Not storing last workspace, project is null in a project-aware application");
                return;
            }

            var scope = GetServiceLocatorScope(project);
            var workspaceManager = _serviceLocator.ResolveType<IWorkspaceManager>(scope);

            var workspace = workspaceManager.Workspace;
            // A manager with no current workspace is recorded as "Default", which is also the
            // fallback that restore searches for.
            var workspaceTitle = workspace is null ? "Default" : workspace.Title;
            var configurationKey = GetConfigurationKey("Project.LastWorkspace");

            _log.DebugIfAttached($"[Id = {UniqueIdentifier}] Storing '{workspaceTitle}' as last workspace for scope '{scope}' using config key '{configurationKey}'");

            await _projectSettingsService.SetValueAsync(project?.Location, configurationKey, workspaceTitle, false);

            if (CreateInMemoryWorkspaceBackups)
            {
                // A fresh Workspace is filled from the providers and replaces any earlier snapshot
                // for this scope.
                var inMemoryWorkspace = new Orc.WorkspaceManagement.Workspace();
                await workspaceManager.GetInformationFromProvidersAsync(inMemoryWorkspace);

                _inMemoryWorkspaces[scope ?? string.Empty] = inMemoryWorkspace;
            }

            _log.DebugIfAttached($"[Id = {UniqueIdentifier}] Stored '{workspaceTitle}' as last workspace for scope '{scope}' using config key '{configurationKey}'");
        }

        protected Task<bool> EnsureWorkspaceSavedAsync(IProject project)
        {
            // project is dereferenced here without a null check.
            var projectLocation = project.Location ?? string.Empty;

            _log.DebugIfAttached("Ensuring workspace saved for project '" + projectLocation + "'");
            try
            {
                var scope = GetServiceLocatorScope(project);
                var workspaceManager = _serviceLocator.ResolveType<IWorkspaceManager>(scope);

                var projectTitle = project?.Title ?? string.Empty;

                var reason = $"Closing '{projectTitle}'";

                // The task is returned without being awaited. The catch therefore sees only
                // synchronous failures, such as resolving the manager, and the finally logs
                // "Ensured" as soon as the task is handed back. Its bool is what RefreshingAsync
                // and ClosingAsync return.
                return _saveWorkspaceChangesService.HandleWorkspaceChangesAsync(workspaceManager, reason);
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Failed to ensure workspace saved for project '" + projectLocation + "'");
                throw;
            }
            finally
            {
                _log.DebugIfAttached("Ensured workspace saved for project '" + projectLocation + "'");
            }
        }

        /// <summary>
        /// Performs the same dispatcher-marshaled setup as LoadedAsync for whichever project is
        /// active now, which may be null, but without the extra restore afterwards.
        /// </summary>
        public Task InitializeAsync()
        {
            return _dispatcherService.InvokeTaskAsync(() =>
            {
                return InitializeWorkspaceManagerAndApplyWorkspaceAsync(_projectManager.ActiveProject);
            });
        }

        /// <summary>
        /// Unlike ActivationAsync, which turns a failure into false, this entry point logs the
        /// exception and rethrows it to its caller.
        /// </summary>
        public async Task RememberLastWorkspaceAsync()
        {
            _log.DebugIfAttached($"[Id = {UniqueIdentifier}] Remembering last workspace via public API");

            try
            {
                await RememberLastWorkspaceAsync(_projectManager.ActiveProject);

                _log.DebugIfAttached($"[Id = {UniqueIdentifier}] Remembered last workspace via public API");
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"[Id = {UniqueIdentifier}] Failed to remember last workspace via public API");
                throw;
            }
        }

        public Task RestoreLastWorkspaceAsync()
        {
            _log.DebugIfAttached($"[Id = {UniqueIdentifier}] Restoring last workspace via public API");

            // Unlike InitializeAsync and LoadedAsync, this call is not marshaled to the
            // dispatcher; it runs on the caller's thread.
            return RestoreLastWorkspaceAsync(_projectManager.ActiveProject);
        }

        private async Task InitializeWorkspaceManagerAndApplyWorkspaceAsync(IProject project)
        {
            if (!ManageScopesWhenNoProjectsAreLoaded && project is null)
            {
                return;
            }

            var scope = GetServiceLocatorScope(project);
            // The configuration scope is read only for the log message below.
            var configurationScope = ConfigurationScope;

            // Registration must come before resolving, because ResolveWorkspaceManager returns
            // null for a scope with nothing registered.
            RegisterTypes(scope);

            _log.DebugIfAttached($"[Id = {UniqueIdentifier}] Initializing workspace manager using service locator scope '{scope}' and configuration scope '{configurationScope}'");

            var workspaceManager = ResolveWorkspaceManager(project, scope);
            if (workspaceManager != null)
            {
                var worksapceDirectory = _projectSettingLocationService.GetWorkspacesDirectory(project, scope?.ToString());
                var workspace = workspaceManager.Workspace;
                // The manager is reconfigured only when its base directory differs from the
                // project's workspaces directory, when it has no workspace, or when its workspace
                // is the default one. A manager already pointed at this directory with a custom
                // workspace such as "Analysis" is left as it is.
                if (!StringExtensions.EqualsIgnoreCase(worksapceDirectory, workspaceManager.BaseDirectory) || 
                     workspace is null || workspace.IsDefault())
                {
                    // "Default" names the default workspace, matching the fallback title used by
                    // restore and remember.
                    await workspaceManager.SetWorkspaceSchemesDirectoryAsync(worksapceDirectory, true, true, "Default", true);

                    // The subclass hook runs after the directory is set and before the last
                    // workspace is restored, so workspace setup can happen before a workspace is
                    // applied.
                    await InitializeWorkspaceManagerAsync(workspaceManager);

                    await RestoreLastWorkspaceAsync(project);
                }
            }
        }

        private void DisposeScope(object scope)
        {
            if (scope is null)
            {
                return;
            }

            // Only the scope matters for the lookup, so no project is passed. The manager may be
            // null if nothing was registered.
            var workspaceManager = ResolveWorkspaceManager(null, scope);

            ReleaseWorkspaceManager(workspaceManager);

            // Removing both registrations means the next RegisterTypes for the same scope creates
            // new storage and manager instances.
            _serviceLocator.RemoveType<IWorkspacesStorageService>(scope);
            _serviceLocator.RemoveType<IWorkspaceManager>(scope);
        }
        #endregion
    }
}
