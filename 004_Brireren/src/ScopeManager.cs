/*
 * Keeps a filter service and a workspace manager for each scope in the service locator, tagged by
 * scope name, and switches between them as tabs are added or selected and projects are activated
 * or closed. Tab and project events lead either to InitializeScopeAsync, which creates a scope's
 * services on first use, or to UpdateScopesAsync. That method saves the outgoing context's filter
 * and workspace titles, loads the incoming context's services, restores them, and can dispose the
 * outgoing scope. Filter watchers are tagged by scope name and workspace watchers by context key,
 * so workspace state can be kept per tab while filters are shared across the scope. A scope's
 * snapshot manager is the program's one snapshot manager.
 */
namespace Brireren
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Catel;
    using Catel.IoC;
    using Catel.Logging;
    using Catel.Services;
    using Brireren.ProjectManagement;
    using Brireren.Services;
    using Brireren.WorkspaceManagement;
    using Brireren.WorkspaceManagement.Providers;
    using Orc.FilterBuilder;
    using Orc.ProjectManagement;
    using Orc.Snapshots;
    using Orc.WorkspaceManagement;
    using WorkspacesStorageService = Brireren.WorkspaceManagement.WorkspacesStorageService;

    public class ScopeManager : IScopeManager
    {
        #region Fields
        private static readonly ILog Log = LogManager.GetLogger(typeof(ScopeManager));

        private readonly ITabService _tabService;
        private readonly IProjectScopeService _projectScopeService;
        private readonly IServiceLocator _serviceLocator;
        private readonly ITypeFactory _typeFactory;
        private readonly IDispatcherService _dispatcherService;
        private readonly IProjectSettingLocationService _projectSettingLocationService;
        private readonly IProjectManager _projectManager;
        private readonly ICustomImplementationResolvingService _customImplementationResolvingService;
        /// <summary>
        /// Filter service of the context made active by the last UpdateScopesAsync. It is null
        /// until the first update, and it is read there to save the outgoing filter title before
        /// being replaced.
        /// </summary>
        private IFilterService _lastFilterService;
        /// <summary>
        /// Workspace manager of the context made active by the last UpdateScopesAsync. It is
        /// handled the same way as the filter service above.
        /// </summary>
        private IWorkspaceManager _lastWorkspaceManager;
        /// <summary>
        /// Context of the most recent initialization or update. UpdateScopesAsync treats null as an
        /// empty scope with an empty second part.
        /// </summary>
        private ScopeContext _lastScopeContext;
        /// <summary>
        /// Last workspace title per context, written on every update for the outgoing context. The
        /// stored value is null when there was no manager or workspace.
        /// </summary>
        private readonly Dictionary<ScopeContext, string> _lastWorkspacesByScope = new Dictionary<ScopeContext, string>();
        /// <summary>
        /// Last selected filter title per context, filled the same way and looked up again when
        /// that context becomes active.
        /// </summary>
        private readonly Dictionary<ScopeContext, string> _lastFiltersByScope = new Dictionary<ScopeContext, string>();
        #endregion

        #region Constructors
        public ScopeManager(ITabService tabService, IProjectScopeService projectScopeService, IServiceLocator serviceLocator, IDispatcherService dispatcherService,
            IProjectSettingLocationService projectSettingLocationService, IProjectManager projectManager, ICustomImplementationResolvingService customImplementationResolvingService)
        {
            Argument.IsNotNull(() => tabService);
            Argument.IsNotNull(() => projectScopeService);
            Argument.IsNotNull(() => serviceLocator);
            Argument.IsNotNull(() => dispatcherService);
            Argument.IsNotNull(() => projectSettingLocationService);
            Argument.IsNotNull(() => projectManager);
            Argument.IsNotNull(() => customImplementationResolvingService);

            _tabService = tabService;
            _projectScopeService = projectScopeService;
            _serviceLocator = serviceLocator;
            _dispatcherService = dispatcherService;
            _projectSettingLocationService = projectSettingLocationService;
            _projectManager = projectManager;
            _customImplementationResolvingService = customImplementationResolvingService;
            _typeFactory = serviceLocator.ResolveType<ITypeFactory>();
            // Subscriptions start as soon as the manager is built. With both flags below off, the
            // tabs of a scope share one context, and workspaces are only remembered while a project
            // is active.
            _projectManager.ProjectActivatedAsync += OnProjectManagerProjectActivatedAsync;
            _projectManager.ProjectClosedAsync += OnProjectManagerProjectClosedAsync;
            _tabService.TabAdded += OnTabServiceTabAdded;
            _tabService.SelectedTabChanged += OnTabServiceSelectedTabChanged;
            ManageScopesWhenNoProjectsAreLoaded = false;
            ManageScopesPerTab = false;
        }
        #endregion

        #region Properties
        public bool ManageScopesWhenNoProjectsAreLoaded { get; set; }
        public bool ManageScopesPerTab { get; set; }
        #endregion

        #region Events
        public event EventHandler<ScopeDisposedEventArgs> ScopeDisposed;
        #endregion

        #region Methods
        public Task RegisterScopeAsync(string scopeName)
        {
            Log.Debug($"Registering scope '{scopeName}'");

            // The empty second part gives the same context that adding a tab builds when
            // ManageScopesPerTab is off.
            return InitializeScopeAsync(new ScopeContext(scopeName, string.Empty));
        }

        private async Task OnProjectManagerProjectActivatedAsync(object sender, ProjectUpdatedEventArgs e)
        {
            var activeProject = e.NewProject;
            // A null new project leaves all scopes as they are.
            if (activeProject is null)
            {
                return;
            }

            // The update is forced, so services are reloaded and the filter and workspace restored
            // even when the context key is unchanged.
            Log.Debug("Project has been activated, updating scopes");

            // Make sure this is done AFTER the project has been activated
            _dispatcherService.BeginInvoke(async () => await UpdateScopesAsync(forceUpdateOnEqualScopes: true), true);
        }

        private async Task OnProjectManagerProjectClosedAsync(object sender, ProjectEventArgs e)
        {
            // Besides forcing the reload, this update disposes the outgoing scope's registrations
            // once the incoming context is loaded.
            Log.Debug("Project has been closed, updating scopes");

            // Make sure this is done AFTER the project has been closed
            _dispatcherService.BeginInvoke(async () => await UpdateScopesAsync(forceUpdateOnEqualScopes: true, disposePreviousScope: true), true);
        }

        private async void OnTabServiceTabAdded(object sender, TabItemEventArgs e)
        {
            var title = e.TabItem.Title;
            var scope = e.TabItem.Scope;

            Log.Debug($"Tab '{title}' was added, scope is '{scope}'");

            // With ManageScopesPerTab on, the title separates contexts: tabs 'A' and 'B' in scope
            // 'Data' get ('Data', 'A') and ('Data', 'B'). With it off, both share ('Data', empty).
            await InitializeScopeAsync(new ScopeContext(scope, ManageScopesPerTab ? title : string.Empty));
        }

        private async void OnTabServiceSelectedTabChanged(object sender, TabItemEventArgs e)
        {
            Log.Debug("Selected tab has changed, updating scopes");

            // Not forced, so switching between tabs whose contexts have the same key does nothing.
            await UpdateScopesAsync(forceUpdateOnEqualScopes: false);
        }

        /// <summary>
        /// Steps run in a fixed order: save the outgoing titles, load filters, load workspaces,
        /// restore the filter, then optionally dispose. The loads overwrite the fields the titles
        /// are read from.
        /// </summary>
        private async Task UpdateScopesAsync(bool forceUpdateOnEqualScopes, bool disposePreviousScope = false)
        {
            var newScope = string.Empty;

            var selectedTab = _tabService.SelectedTab;
            if (selectedTab is not null)
            {
                newScope = selectedTab.Scope ?? string.Empty;
            }

            var oldScopeContext = _lastScopeContext ?? new ScopeContext(string.Empty, string.Empty);
            // With ManageScopesPerTab off the new context is the selected tab's scope with an empty
            // second part, the same context that adding the tab built. With no tab selected it is the
            // old one, such as a scope registered through RegisterScopeAsync.
            var newScopeContext = ManageScopesPerTab ? new ScopeContext(newScope, selectedTab?.Title) : selectedTab is null ? oldScopeContext : new ScopeContext(newScope, string.Empty);

            var newKey = newScopeContext.Key;
            var oldKey = oldScopeContext?.Key;

            if (!forceUpdateOnEqualScopes)
            {
                // Keys compare case-insensitively, so scopes 'Data' and 'data' count as equal.
                if ((newKey is null && oldKey is null) || string.Equals(newKey, oldKey, StringComparison.OrdinalIgnoreCase))
                {
                    Log.Debug($"Selected tab has changed, but scope is still '{newScope}'");
                    return;
                }
            }

            _lastScopeContext = newScopeContext;

            // Remember the current filter and workspace
            _lastFiltersByScope[oldScopeContext] = _lastFilterService?.SelectedFilter?.Title;
            // Both titles must be read here, before LoadFiltersAsync and LoadWorkspacesAsync
            // replace the fields they come from.
            _lastWorkspacesByScope[oldScopeContext] = _lastWorkspaceManager?.Workspace?.Title;

            // The workspace load also asks the outgoing context's watcher to remember its
            // workspace before the manager is switched.
            await LoadFiltersAsync(oldScopeContext, newScopeContext);
            await LoadWorkspacesAsync(oldScopeContext, newScopeContext);

            if (_lastFiltersByScope.TryGetValue(newScopeContext, out var lastKnownFilter) && !string.IsNullOrWhiteSpace(lastKnownFilter))
            {
                Log.Debug($"Restoring last known filter '{lastKnownFilter}' for scope '{newScopeContext}'");

                // The scheme manager is a singleton tagged by scope name, so every context sharing
                // that scope sees the same schemes.
                if (!_serviceLocator.IsTypeRegistered<IFilterSchemeManager>(newScope))
                {
                    _serviceLocator.RegisterType(typeof(IFilterSchemeManager), typeof(FilterSchemeManager),
                        newScope, RegistrationType.Singleton, registerIfAlreadyRegistered: true);
                }

                var filterSchemeManager = _serviceLocator.ResolveType<IFilterSchemeManager>(newScope);

                // The first scheme whose title matches case-insensitively is taken. When none
                // matches, the selected filter is left as it is.
                var lastFilter = filterSchemeManager.FilterSchemes.Schemes.Where(filter => string.Equals(filter.Title, lastKnownFilter, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                if (lastFilter is not null)
                {
                    if (_lastFilterService.SelectedFilter is null || !string.Equals(_lastFilterService.SelectedFilter.Title, lastFilter.Title, StringComparison.OrdinalIgnoreCase))
                    {
                        _lastFilterService.SelectedFilter = lastFilter;
                    }
                }
            }

            // Disposal comes last, after the incoming context's services are already in place.
            if (disposePreviousScope)
            {
                await DisposeScopeAsync(oldScopeContext);
            }
        }

        /// <summary>
        /// Makes the context current and ensures its filter service and workspace manager exist,
        /// creating them on first use.
        /// </summary>
        private async Task InitializeScopeAsync(ScopeContext scopeContext)
        {
            Log.Debug($"Initializing scope '{scopeContext}'");

            _lastScopeContext = scopeContext;

            // Snapshots belong to the project (SnapshotStorageService), and the snapshot providers and watchers join the one
            // snapshot manager, so that manager answers for the scope too, as soon as the scope's tab is added (before the
            // tab can be selected and the snapshots ribbon resolves it).
            if (scopeContext.Scope is not null)
            {
                _serviceLocator.RegisterType(typeof(ISnapshotManager), x => x.ResolveType<ISnapshotManager>(), scopeContext.Scope, RegistrationType.Transient, false);
            }

            var filterService = await GetFilterServiceAsync(scopeContext);
            var workspaceManager = await GetWorkspaceManagerAsync(scopeContext);

            // Checking for the provider type means that initializing the same scope again does not
            // add a second filter provider.
            if (!workspaceManager.Providers.Any(x => x is FilterWorkspaceProvider))
            {
                var filterSchemeManager = _serviceLocator.ResolveType<IFilterSchemeManager>(scopeContext.Scope);
                var filterWorkspaceProvider = new FilterWorkspaceProvider(workspaceManager, _dispatcherService, _projectScopeService, _serviceLocator)
                {
                    Scope = scopeContext.Scope
                };

                await workspaceManager.AddProviderAsync(filterWorkspaceProvider, false);
            }
        }

        /// <summary>
        /// Resolves the filter service for the incoming context's scope, creating it on first use,
        /// and makes it current.
        /// </summary>
        private async Task LoadFiltersAsync(ScopeContext oldScopeContext, ScopeContext newScopeContext)
        {
            Log.Debug($"Scope has changed to '{newScopeContext}', reloading filters");

            _lastFilterService = await GetFilterServiceAsync(newScopeContext);
        }

        /// <summary>
        /// The outgoing watcher remembers its workspace while still registered. Only then is the
        /// incoming manager resolved and its last workspace restored.
        /// </summary>
        private async Task LoadWorkspacesAsync(ScopeContext oldScopeContext, ScopeContext newScopeContext)
        {
            Log.Debug($"Scope has changed to '{newScopeContext}'");

            await RememberLastWorkspaceAsync(oldScopeContext);

            Log.Debug($"Scope has changed to '{newScopeContext}', reloading workspace data");

            _lastWorkspaceManager = await GetWorkspaceManagerAsync(newScopeContext);

            await RestoreLastWorkspaceAsync(newScopeContext);
        }

        private async Task DisposeScopeAsync(ScopeContext scopeContext)
        {
            // A null context or scope name returns without removing anything or raising
            // ScopeDisposed.
            if (scopeContext?.Scope is null)
            {
                return;
            }

            Log.Debug($"Disposing previous scope '{scopeContext}'");

            // IMPORTANT: order matters regarding the dependency chain!
            // Be sure that consumers of the services are removed first before disposing the services themselves

            _serviceLocator.RemoveType<IFilterSchemeManager>(scopeContext.Scope);
            _serviceLocator.RemoveType<IFilterCustomizationService>(scopeContext.Scope);
            _serviceLocator.RemoveType<IReflectionService>(scopeContext.Scope);
            _serviceLocator.RemoveType<IFilterService>(scopeContext.Scope);

            _serviceLocator.RemoveType<IWorkspacesStorageService>(scopeContext.Scope);
            _serviceLocator.RemoveType<IWorkspaceManager>(scopeContext.Scope);

            // The workspace watcher is keyed by the context key, not the scope name, so it is
            // removed separately after the scope-tagged services.
            EnsureProjectManagementDisposedForScope(scopeContext);

            ScopeDisposed?.Invoke(this, new ScopeDisposedEventArgs(scopeContext));
        }

        /// <summary>
        /// Registers and initializes the filter scheme watcher once per scope. The implementation
        /// service may supply a subclass type, and an existing registration skips the whole setup,
        /// so InitializeAsync runs only on first registration.
        /// </summary>
        protected virtual async Task EnsureFilterManagementConfiguredForScopeAsync(string scope)
        {
            var filterSchemeManagementType = _customImplementationResolvingService.GetCustomImplementation<FilterSchemeManagementProjectWatcher>();
            if (!_serviceLocator.IsTypeRegistered(filterSchemeManagementType, scope))
            {
                Log.Debug($"Creating & registering {nameof(FilterSchemeManagementProjectWatcher)} with scope '{scope}'");

                _serviceLocator.RegisterType(filterSchemeManagementType, filterSchemeManagementType, scope, RegistrationType.Singleton, registerIfAlreadyRegistered: true);

                var filterSchemeManagementProjectWatcher = (FilterSchemeManagementProjectWatcher)_serviceLocator.ResolveType(filterSchemeManagementType, scope);
                // Both scopes are the scope name, so filter configuration is shared by every tab
                // in the scope. The workspace watcher instead stores its configuration per context
                // key.
                filterSchemeManagementProjectWatcher.ConfigurationScope = scope;
                filterSchemeManagementProjectWatcher.ServiceLocatorScope = scope;

                await filterSchemeManagementProjectWatcher.InitializeAsync();
            }
        }

        private async Task<IFilterService> GetFilterServiceAsync(ScopeContext scopeContext)
        {
            await EnsureFilterManagementConfiguredForScopeAsync(scopeContext.Scope);

            var filterService = _serviceLocator.ResolveType<IFilterService>(scopeContext.Scope);

            return filterService;
        }

        private async Task<IWorkspaceManager> GetWorkspaceManagerAsync(ScopeContext scopeContext)
        {
            // The storage service is created once per scope through the type factory with the
            // scope as tag. It is then given the scope and registered as that instance, so later
            // lookups reuse it.
            if (!_serviceLocator.IsTypeRegistered<IWorkspacesStorageService>(scopeContext.Scope))
            {
                var workspacesStorageService = _typeFactory.CreateInstanceWithTag<WorkspacesStorageService>(scopeContext.Scope);

                workspacesStorageService.Scope = scopeContext.Scope;

                // Register the instance
                _serviceLocator.RegisterInstance(typeof(IWorkspacesStorageService), workspacesStorageService, tag: scopeContext.Scope);
            }

            var isWorkspaceManagerRegistered = _serviceLocator.IsTypeRegistered<IWorkspaceManager>(scopeContext.Scope);
            if (!isWorkspaceManagerRegistered)
            {
                // Note: do NOT register this workspace manager as an instance
                _serviceLocator.RegisterTypeIfNotYetRegisteredWithTag<IWorkspaceManager, WorkspaceManager>(scopeContext.Scope, RegistrationType.Singleton);
            }

            var workspaceManager = _serviceLocator.ResolveType<IWorkspaceManager>(scopeContext.Scope);
            // Scope is set only when this call created the registration. A manager from an earlier
            // registration keeps its value.
            if (!isWorkspaceManagerRegistered)
            {
                workspaceManager.Scope = scopeContext.Scope;
            }

            // This runs on every call but only does work the first time for a given context key.
            await EnsureWorkspaceManagementConfiguredForScopeAsync(scopeContext);

            return workspaceManager;
        }

        /// <summary>
        /// Uses the same pattern as the filter watcher, but registration and configuration go by
        /// context key while services are found by scope name. With ManageScopesPerTab on, each tab
        /// has its own watcher and saved configuration over shared scope services.
        /// </summary>
        protected virtual async Task EnsureWorkspaceManagementConfiguredForScopeAsync(ScopeContext scopeContext)
        {
            var workspaceManagementType = _customImplementationResolvingService.GetCustomImplementation<WorkspaceManagementProjectWatcher>();
            if (!_serviceLocator.IsTypeRegistered(workspaceManagementType, scopeContext.Key))
            {
                Log.Debug($"Creating & registering {nameof(WorkspaceManagementProjectWatcher)} with scope '{scopeContext}'");

                _serviceLocator.RegisterType(workspaceManagementType, workspaceManagementType, scopeContext.Key, RegistrationType.Singleton, registerIfAlreadyRegistered: true);

                var workspaceManagementProjectWatcher = (WorkspaceManagementProjectWatcher)_serviceLocator.ResolveType(workspaceManagementType, scopeContext.Key);
                workspaceManagementProjectWatcher.ConfigurationScope = scopeContext.Key;
                workspaceManagementProjectWatcher.ServiceLocatorScope = scopeContext.Scope;

                await workspaceManagementProjectWatcher.InitializeAsync();
            }
        }

        /// <summary>
        /// Removes the watcher under the same key it was registered with, so the next access to
        /// that context creates and initializes a new one.
        /// </summary>
        protected virtual void EnsureProjectManagementDisposedForScope(ScopeContext scopeContext)
        {
            var workspaceManagementType = _customImplementationResolvingService.GetCustomImplementation<WorkspaceManagementProjectWatcher>();
            _serviceLocator.RemoveType(workspaceManagementType, scopeContext.Key);
        }

        protected virtual async Task RememberLastWorkspaceAsync(ScopeContext scopeContext)
        {
            var workspaceManagementType = _customImplementationResolvingService.GetCustomImplementation<WorkspaceManagementProjectWatcher>();
            // Workspaces are remembered only while a project is active, unless
            // ManageScopesWhenNoProjectsAreLoaded is set. The context's watcher must also still be
            // registered.
            if (ManageScopesWhenNoProjectsAreLoaded || _projectManager.ActiveProject is not null)
            {
                var scope = scopeContext.Key;
                if (_serviceLocator.IsTypeRegistered(workspaceManagementType, scope))
                {
                    Log.Debug($"Storing last known workspace for scope '{scopeContext}'");

                    var workspaceManagementProjectWatcher = (WorkspaceManagementProjectWatcher)_serviceLocator.ResolveType(workspaceManagementType, scope);
                    // The current flag is pushed to the watcher just before use, so a change to
                    // the property applies on the next switch.
                    workspaceManagementProjectWatcher.ManageScopesWhenNoProjectsAreLoaded = ManageScopesWhenNoProjectsAreLoaded;
                    await workspaceManagementProjectWatcher.RememberLastWorkspaceAsync();
                }
            }
        }

        /// <summary>
        /// Restores only through a watcher registered for the context key. GetWorkspaceManagerAsync
        /// has just ensured one for the incoming context.
        /// </summary>
        protected virtual async Task RestoreLastWorkspaceAsync(ScopeContext scopeContext)
        {
            var workspaceManagementType = _customImplementationResolvingService.GetCustomImplementation<WorkspaceManagementProjectWatcher>();
            var scope = scopeContext.Key;
            if (_serviceLocator.IsTypeRegistered(workspaceManagementType, scope))
            {
                var isWorkspaceAvailable = true;
                var lastWorkspaceTitle = string.Empty;
                _lastWorkspacesByScope.TryGetValue(scopeContext, out lastWorkspaceTitle);

                if (isWorkspaceAvailable)
                {
                    var workspaceManagementProjectWatcher = (WorkspaceManagementProjectWatcher)_serviceLocator.ResolveType(workspaceManagementType, scope);
                    await workspaceManagementProjectWatcher.RestoreLastWorkspaceAsync();
                }
            }
        }
        #endregion
    }
}
