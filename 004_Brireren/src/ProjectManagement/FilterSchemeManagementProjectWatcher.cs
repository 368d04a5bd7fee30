/*
 * Connects filter scheme management to the project life cycle. Load, close and activation hooks go
 * to a FilterSchemeManagementProjectWorkflowItem. The filter-scheme callbacks, initialization,
 * identifier and scope members all forward to the same item, so the watcher holds no filter state
 * of its own. The item also gets a reflection-service resolver from this watcher. That resolver
 * prefers a service registered for the project's scope and otherwise creates one, and subclasses
 * can change what each project gets by overriding CreateReflectionServiceInstance.
 */
using System;
using System.Threading.Tasks;
using Catel;
using Catel.IoC;
using Catel.Services;
using Brireren.Services;
using Orc.FilterBuilder;
using Orc.ProjectManagement;
using Orchestra.Services;

namespace Brireren.ProjectManagement
{
    /// <summary>
    /// Project watcher for <see cref="FilterSchemeManagementProjectWorkflowItem"/>.
    /// </summary>
    public class FilterSchemeManagementProjectWatcher : ProjectWatcherBase, IUniqueIdentifyable
    {
        #region Fields
        private readonly FilterSchemeManagementProjectWorkflowItem _filterSchemeManagementProjectWorkflowItem;

        /// <summary>
        /// These are protected so subclasses that override CreateReflectionServiceInstance can use
        /// the same factory, locator and scope service.
        /// </summary>
        protected readonly ITypeFactory _typeFactory;
        protected readonly IServiceLocator _serviceLocator;
        protected readonly IProjectScopeService _projectScopeService;
        #endregion

        #region Constructors
        public FilterSchemeManagementProjectWatcher(IProjectManager projectManager, IDispatcherService dispatcherService,
            IProjectSettingLocationService projectSettingLocationService, ITypeFactory typeFactory,
            IServiceLocator serviceLocator, IProjectScopeService projectScopeService, IProjectSettingsService projectSettingsService)
            : base(projectManager)
        {
            Argument.IsNotNull(() => typeFactory);
            Argument.IsNotNull(() => serviceLocator);
            Argument.IsNotNull(() => projectScopeService);

            _typeFactory = typeFactory;
            _serviceLocator = serviceLocator;
            _projectScopeService = projectScopeService;

            _filterSchemeManagementProjectWorkflowItem = _typeFactory.CreateInstance<FilterSchemeManagementProjectWorkflowItem>();
            // The resolver is assigned in the constructor, so it is in place before any hook
            // forwards to the item. Because the delegate binds a virtual method, a subclass
            // override is the one the item calls.
            _filterSchemeManagementProjectWorkflowItem.ReflectionServiceResolver = CreateReflectionServiceInstance;
        }

        /// <summary>
        /// Resolution order: first a service registered under the project's scope. Otherwise a new
        /// ReflectionService from the type factory, tagged with the scope when there is one. If
        /// that creation yields null, an untagged registered service is used, and failing that,
        /// null is returned. For a scope with no registration, the second step creates a fresh
        /// instance on every call.
        /// </summary>
        protected virtual IReflectionService CreateReflectionServiceInstance(IProject project)
        {
            var projectScope = _projectScopeService.GetScope(project);
            if (_serviceLocator.IsTypeRegistered<IReflectionService>(projectScope))
            {
                return _serviceLocator.ResolveType<IReflectionService>(projectScope);
            }
            
            // Note: by default the reflection service is not registered with a tag, so it is created here to
            // make this configurable.
            IReflectionService reflectionService;
            // A null scope means there is no tag, so the plain factory method is used instead of
            // creating with a null tag.
            if (projectScope is null)
            {
                reflectionService = _typeFactory.CreateInstance<ReflectionService>();
            }
            else
            {
                reflectionService = _typeFactory.CreateInstanceWithTag<ReflectionService>(projectScope);
            }

            // The fallbacks below are reached only when the type factory returns null rather than
            // throwing.
            if (reflectionService is not null)
            {
                return reflectionService;
            }

            if (_serviceLocator.IsTypeRegistered<IReflectionService>())
            {
                return _serviceLocator.ResolveType<IReflectionService>();
            }

            return null;
        }
        #endregion

        #region Methods
        protected override Task OnLoadedAsync(IProject project)
        {
            return _filterSchemeManagementProjectWorkflowItem.LoadedAsync(project);
        }

        protected override Task OnClosedAsync(IProject project)
        {
            return _filterSchemeManagementProjectWorkflowItem.ClosedAsync(project);
        }

        /// <summary>
        /// Skips the item once another handler has cancelled. Otherwise a false result cancels
        /// activation, and IsRefresh is passed along so the item knows whether the activation is
        /// part of a refresh.
        /// </summary>
        protected override async Task OnActivationAsync(ProjectUpdatingCancelEventArgs e)
        {
            if (e.Cancel)
            {
                return;
            }

            e.Cancel = !(await _filterSchemeManagementProjectWorkflowItem.ActivationAsync(e.OldProject, e.NewProject, e.IsRefresh));
        }

        /// <summary>
        /// These virtual callbacks only forward to the item; subclasses can override them to add
        /// behaviour around filter scheme updates, saves, loads and selection changes.
        /// </summary>
        protected virtual void OnFilterSchemesUpdated(IFilterSchemeManager filterSchemeManager)
        {
            _filterSchemeManagementProjectWorkflowItem.OnFilterSchemesUpdated(filterSchemeManager);
        }

        protected virtual void OnFilterSchemesSaved(IFilterSchemeManager filterSchemeManager)
        {
            _filterSchemeManagementProjectWorkflowItem.OnFilterSchemesSaved(filterSchemeManager);
        }

        protected virtual void OnFilterSchemesLoaded(IFilterSchemeManager filterSchemeManager)
        {
            _filterSchemeManagementProjectWorkflowItem.OnFilterSchemesLoaded(filterSchemeManager);
        }

        protected virtual void OnSelectedFilterChanged(IFilterService filterService, object tag)
        {
            _filterSchemeManagementProjectWorkflowItem.OnSelectedFilterChanged(filterService, tag);
        }

        /// <summary>
        /// Initialization is delegated entirely to the item; the watcher has nothing of its own to
        /// set up.
        /// </summary>
        public Task InitializeAsync()
        {
            return _filterSchemeManagementProjectWorkflowItem.InitializeAsync();
        }
        #endregion

        #region IUniqueIdentifyable Members
        /// <summary>
        /// The identifier and both scopes live on the item, so reading or setting them here is the
        /// same as doing it on the item itself.
        /// </summary>
        public int UniqueIdentifier => _filterSchemeManagementProjectWorkflowItem.UniqueIdentifier;
        #endregion

        public string ConfigurationScope { get => _filterSchemeManagementProjectWorkflowItem.ConfigurationScope; set => _filterSchemeManagementProjectWorkflowItem.ConfigurationScope = value; }
        public object ServiceLocatorScope { get => _filterSchemeManagementProjectWorkflowItem.ServiceLocatorScope; set => _filterSchemeManagementProjectWorkflowItem.ServiceLocatorScope = value; }

        /// <summary>
        /// These are virtual wrappers over the item's key and scope lookups, so subclasses can
        /// replace them for callers of the watcher.
        /// </summary>
        public virtual string GetConfigurationKey(string key)
        {
            return _filterSchemeManagementProjectWorkflowItem.GetConfigurationKey(key);
        }

        public virtual object GetServiceLocatorScope(IProject project = null)
        {
            return _filterSchemeManagementProjectWorkflowItem.GetServiceLocatorScope(project);
        }
    }
}
