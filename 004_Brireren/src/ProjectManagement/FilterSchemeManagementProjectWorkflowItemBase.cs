/*
 * Gives each project its own filter services in a service-locator scope and loads the project's
 * saved filter schemes into them. When a project loads, and through InitializeAsync for whichever
 * project is active, it registers customization, serialization, scheme-manager, reflection and
 * filter services under the scope, then loads the schemes file. Events from the scheme manager and
 * the filter service are turned into protected virtual hooks, and the handlers are detached when
 * the project closes. _filterServiceScopes maps each filter service created here to its scope, so
 * the selected-filter hook can report which scope changed. Subclasses supply the reflection
 * service and may override the hooks.
 */
namespace Brireren.ProjectManagement
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Catel;
    using Catel.Data;
    using Catel.IoC;
    using Catel.Logging;
    using Catel.Runtime.Serialization.Xml;
    using Catel.Services;
    using Orc.FilterBuilder;
    using Orc.ProjectManagement;
    using Services;

    public abstract class FilterSchemeManagementProjectWorkflowItemBase : ProjectSettingsProjectWorkflowItemBase
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(FilterSchemeManagementProjectWorkflowItemBase));

        protected readonly IDispatcherService _dispatcherService;
        protected readonly IProjectManager _projectManager;
        protected readonly IProjectSettingLocationService _projectSettingLocationService;
        protected readonly IServiceLocator _serviceLocator;
        private readonly IProjectStateService _projectStateService;
        protected readonly ITypeFactory _typeFactory;
        /// <summary>
        /// Holds only filter services created in RegisterTypes. Entries are removed in ClosedAsync,
        /// and a service missing from the map yields a null tag.
        /// </summary>
        private readonly IDictionary<IFilterService, object> _filterServiceScopes = new Dictionary<IFilterService, object>();

        protected FilterSchemeManagementProjectWorkflowItemBase(IDispatcherService dispatcherService, IProjectManager projectManager,
            IProjectSettingLocationService projectSettingLocationService,
            ITypeFactory typeFactory, IServiceLocator serviceLocator, IProjectSettingsService projectSettingsService, 
            IProjectScopeService projectScopeService, IProjectStateService projectStateService)
            : base(projectSettingsService, projectScopeService)
        {
            Argument.IsNotNull(() => dispatcherService);
            Argument.IsNotNull(() => projectManager);
            Argument.IsNotNull(() => projectSettingLocationService);
            Argument.IsNotNull(() => typeFactory);
            Argument.IsNotNull(() => serviceLocator);
            Argument.IsNotNull(() => projectStateService);

            _dispatcherService = dispatcherService;
            _projectManager = projectManager;
            _projectSettingLocationService = projectSettingLocationService;
            _typeFactory = typeFactory;
            _serviceLocator = serviceLocator;
            _projectStateService = projectStateService;
        }

        #region Methods
        /// <summary>
        /// Runs the same setup as LoadedAsync for the project that is active at call time. That
        /// project may be null when none is open.
        /// </summary>
        public Task InitializeAsync()
        {
            return InitializeFilterSchemeManagerAsync(_projectManager.ActiveProject);
        }

        public override async Task LoadedAsync(IProject project)
        {
            // While the active project is refreshing, both the setup and base.LoadedAsync are
            // skipped. The services registered on the first load are kept, and their event
            // handlers are not attached a second time.
            if (_projectStateService.IsRefreshingActiveProject)
            {
                Log.Debug($"[Id = {UniqueIdentifier}] Suspended filter manager initialization, currently refreshing a project");
                return;
            }

            await InitializeFilterSchemeManagerAsync(project);

            await base.LoadedAsync(project);
        }

        /// <summary>
        /// Registration always runs, even for a null scope. The schemes file is loaded only when
        /// ResolveFilterSchemeManager finds a manager, which never happens for a null scope.
        /// </summary>
        private async Task InitializeFilterSchemeManagerAsync(IProject project)
        {
            var scope = GetServiceLocatorScope(project);
            var configurationScope = ConfigurationScope;

            // This must come before the resolve below, because ResolveFilterSchemeManager returns
            // null unless the manager type is already registered under the scope.
            RegisterTypes(project, scope);

            Log.Debug($"[Id = {UniqueIdentifier}] Initializing filter manager using service locator scope '{scope}' and configuration scope '{configurationScope}'");

            var filterSchemeManager = ResolveFilterSchemeManager(project, scope);
            if (filterSchemeManager != null)
            {
                var filterSchemesFile = _projectSettingLocationService.GetFilterSchemesFile(project, scope?.ToString());
                await filterSchemeManager.LoadAsync(filterSchemesFile);
            }
        }

        /// <summary>
        /// The clear and the load run through the dispatcher service, and this method awaits them
        /// before going on. The file location is requested with the scope's string, as in
        /// InitializeFilterSchemeManagerAsync.
        /// </summary>
        protected async Task LoadFilterSchemesAsync(IFilterSchemeManager filterSchemeManager, IProject project)
        {
            Argument.IsNotNull(() => filterSchemeManager);
            Argument.IsNotNull(() => project);

            var scope = GetServiceLocatorScope(project);

            await _dispatcherService.InvokeTaskAsync(async () =>
            {
                // Clearing first makes the file's schemes replace the current ones rather than add
                // to them.
                filterSchemeManager.FilterSchemes.Schemes.Clear();

                var filterSchemesFile = _projectSettingLocationService.GetFilterSchemesFile(project, scope?.ToString());
                await filterSchemeManager.LoadAsync(filterSchemesFile);
            });

            // ToList takes a snapshot, so the loop runs over a fixed copy of the loaded schemes
            // while each one is stamped with the project's scope.
            foreach (var filterScheme in filterSchemeManager.FilterSchemes.Schemes.ToList())
            {
                filterScheme.Scope = scope;
            }
        }

        /// <summary>
        /// Every registration is conditional, so calling this again for the same scope keeps the
        /// existing instances. The four event handlers at the end are detached before they are
        /// attached, so each stays attached once.
        /// </summary>
        private void RegisterTypes(IProject project, object scope)
        {
            #region ServiceLocator
            var serviceLocator = _serviceLocator;

            // These two are registered as types under the scope tag, so the locator creates them
            // when they are first resolved.
            serviceLocator.RegisterTypeIfNotYetRegisteredWithTag<IFilterCustomizationService, FilterCustomizationService>(scope);
            serviceLocator.RegisterTypeIfNotYetRegisteredWithTag<IFilterSerializationService, Brireren.Filtering.FilterSerializationService>(scope);

            // The cast requires that the service under this scope is the Brireren.Filtering
            // implementation, as registered just above.
            var filterSerializationService = (Brireren.Filtering.FilterSerializationService)serviceLocator.ResolveType<IFilterSerializationService>(scope);
            // The scope is written only when it differs from the current one, and it is stored in
            // string form. The scheme manager below follows the same rule.
            if (!ObjectHelper.AreEqual(filterSerializationService.Scope, scope))
            {
                filterSerializationService.Scope = scope?.ToString();
            }

            serviceLocator.RegisterTypeIfNotYetRegisteredWithTag<IFilterSchemeManager, FilterSchemeManager>(scope);
            
            var filterSchemeManager = serviceLocator.ResolveType<IFilterSchemeManager>(scope);
            if (!ObjectHelper.AreEqual(filterSchemeManager.Scope, scope))
            {
                filterSchemeManager.Scope = scope?.ToString();
            }

            // The reflection instance comes from the subclass through
            // ResolveReflectionServiceInstance. It is registered once per scope.
            if (!serviceLocator.IsTypeRegistered<IReflectionService>(scope))
            {
                Log.Debug($"Creating & registering ReflectionService with scope '{scope}'");

                var reflectionService = ResolveReflectionServiceInstance(project);
                _serviceLocator.RegisterInstance(typeof(IReflectionService), reflectionService, scope);
            }

            if (!serviceLocator.IsTypeRegistered<IFilterService>(scope))
            {
                // The filter service is built with this scope's scheme manager passed in
                // explicitly, and the type factory fills in its remaining constructor arguments.
                // It is then recorded in _filterServiceScopes with its scope.
                var filterService = _typeFactory.CreateInstanceWithParametersAndAutoCompletion<FilterService>(filterSchemeManager);
                serviceLocator.RegisterInstance(typeof(IFilterService), filterService, scope);

                _filterServiceScopes[filterService] = scope;
            }

            // Resolves whichever filter service is registered under the scope, whether it was
            // created above or earlier.
            var service = serviceLocator.ResolveType<IFilterService>(scope);
            #endregion

            filterSchemeManager.Loaded -= OnFilterSchemesLoaded;
            filterSchemeManager.Loaded += OnFilterSchemesLoaded;
            filterSchemeManager.Saved -= OnFilterSchemesSaved;
            filterSchemeManager.Saved += OnFilterSchemesSaved;
            filterSchemeManager.Updated -= OnFilterSchemesUpdated;
            filterSchemeManager.Updated += OnFilterSchemesUpdated;

            service.SelectedFilterChanged -= OnSelectedFilterChanged;
            service.SelectedFilterChanged += OnSelectedFilterChanged;
        }

        /// <summary>
        /// Returns null for a null scope and for a scope that has no registered manager. It never
        /// registers anything itself.
        /// </summary>
        public virtual IFilterSchemeManager ResolveFilterSchemeManager(IProject project, object scope)
        {
            if (scope is null)
            {
                return null;
            }

            var serviceLocator = _serviceLocator;
            if (serviceLocator.IsTypeRegistered<IFilterSchemeManager>(scope))
            {
                var filterSchemeManager = serviceLocator.ResolveType<IFilterSchemeManager>(scope);
                return filterSchemeManager;
            }

            return null;
        }

        /// <summary>
        /// Detaches the handlers from whatever scheme manager and filter service are registered
        /// under the project's scope and drops the mapping entry. The services themselves stay
        /// registered.
        /// </summary>
        public override Task ClosedAsync(IProject project)
        {
            var serviceLocator = _serviceLocator;
            var scope = GetServiceLocatorScope(project);

            if (serviceLocator.IsTypeRegistered<IFilterSchemeManager>(scope))
            {
                var filterSchemeManager = serviceLocator.ResolveType<IFilterSchemeManager>(scope);
                filterSchemeManager.Loaded -= OnFilterSchemesLoaded;
                filterSchemeManager.Saved -= OnFilterSchemesSaved;
                filterSchemeManager.Updated -= OnFilterSchemesUpdated;
            }

            if (serviceLocator.IsTypeRegistered<IFilterService>(scope))
            {
                var filterService = serviceLocator.ResolveType<IFilterService>(scope);
                filterService.SelectedFilterChanged -= OnSelectedFilterChanged;

                _filterServiceScopes.Remove(filterService);
            }

            return base.ClosedAsync(project);
        }

        /// <summary>
        /// A refusal from the base class is passed on as false. A null newProject counts as success
        /// and does no work.
        /// </summary>
        public override async Task<bool> ActivationAsync(IProject oldProject, IProject newProject, bool isRefresh)
        {
            var isSuccess = await base.ActivationAsync(oldProject, newProject, isRefresh);
            if (!isSuccess)
            {
                return false;
            }

            var project = newProject;
            if (project is null)
            {
                return true;
            }

            var scope = GetServiceLocatorScope(project);
            var filterManager = _serviceLocator.ResolveType<IFilterSchemeManager>(scope);

            // Schemes are loaded here only the first time the manager is found without a scope.
            // The scope is set before the load starts, so later activations skip this.
            if (filterManager.Scope is null)
            {
                filterManager.Scope = scope;
                await LoadFilterSchemesAsync(filterManager, project);
            }

            return true;
        }

        /// <summary>
        /// Subclasses decide how the reflection service for a project is obtained. RegisterTypes
        /// calls this once per scope.
        /// </summary>
        protected abstract IReflectionService ResolveReflectionServiceInstance(IProject project);

        /// <summary>
        /// The four hooks do nothing by default. Subclasses override them to react to scheme and
        /// filter changes.
        /// </summary>
        protected virtual void OnFilterSchemesUpdated(IFilterSchemeManager filterSchemeManager)
        {
        }

        protected virtual void OnFilterSchemesSaved(IFilterSchemeManager filterSchemeManager)
        {
        }

        protected virtual void OnFilterSchemesLoaded(IFilterSchemeManager filterSchemeManager)
        {
        }

        protected virtual void OnSelectedFilterChanged(IFilterService filterService, object tag)
        {
        }

        /// <summary>
        /// Ignores senders that are not filter services. For a filter service this class did not
        /// create, the tag is null; for one created by RegisterTypes, it is that service's scope.
        /// </summary>
        private void OnSelectedFilterChanged(object sender, EventArgs e)
        {
            var filterService = sender as IFilterService;
            if (filterService is null)
            {
                return;
            }

            if (!_filterServiceScopes.TryGetValue(filterService, out var tag))
            {
                tag = null;
            }

            OnSelectedFilterChanged(filterService, tag);
        }

        /// <summary>
        /// Like the other private handlers, this narrows the sender to the scheme manager, drops
        /// anything else, and calls the matching virtual hook.
        /// </summary>
        private void OnFilterSchemesLoaded(object sender, EventArgs e)
        {
            var filterSchemeManager = sender as IFilterSchemeManager;
            if (filterSchemeManager is null)
            {
                return;
            }

            OnFilterSchemesLoaded(filterSchemeManager);
        }

        private void OnFilterSchemesSaved(object sender, EventArgs e)
        {
            var filterSchemeManager = sender as IFilterSchemeManager;
            if (filterSchemeManager is null)
            {
                return;
            }

            OnFilterSchemesSaved(filterSchemeManager);
        }

        private void OnFilterSchemesUpdated(object sender, EventArgs e)
        {
            var filterSchemeManager = sender as IFilterSchemeManager;
            if (filterSchemeManager is null)
            {
                return;
            }

            OnFilterSchemesUpdated(filterSchemeManager);
        }
        #endregion
    }
}
