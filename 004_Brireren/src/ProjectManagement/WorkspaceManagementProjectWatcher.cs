/*
 * Keeps workspace layouts in step with projects by passing every project lifecycle callback to one
 * workspace workflow item, which this watcher creates and owns. The constructor builds that item
 * through the type factory and gives it InitializeWorkspaceManagerAsync as its initializer, so a
 * subclass can prepare workspace managers by overriding a single method. Every override, property
 * and public method forwards straight to the item, and the watcher keeps no workspace state of its
 * own. For the cancelable refreshing and closing events, the item is asked only when no earlier
 * handler has already cancelled.
 */
namespace Brireren.ProjectManagement
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using Catel;
    using Catel.Data;
    using Catel.IoC;
    using Catel.Logging;
    using Catel.Runtime.Serialization.Xml;
    using Catel.Services;
    using Catel.Threading;
    using Brireren.Services;
    using Orc.ProjectManagement;
    using Orc.WorkspaceManagement;

    /// <summary>
    /// The unique identifier, configuration scope and service locator scope exposed here all belong
    /// to the wrapped item. The watcher and the item therefore report the same values.
    /// </summary>
    public class WorkspaceManagementProjectWatcher : ProjectWatcherBase, IUniqueIdentifyable
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(WorkspaceManagementProjectWatcher));

        protected readonly IProjectScopeService _projectScopeService;
        protected readonly IProjectSettingLocationService _projectSettingLocationService;
        protected readonly IServiceLocator _serviceLocator;
        private readonly ITypeFactory _typeFactory;
        /// <summary>
        /// The item is the only holder of workspace behavior. The constructor creates it before any
        /// lifecycle callback can reach the forwarding members.
        /// </summary>
        private readonly WorkspaceManagementProjectWorkflowItem _workspaceManagementProjectWorkflowItem;

        public WorkspaceManagementProjectWatcher(IProjectManager projectManager, IProjectStateService projectStateService,
            IProjectSettingsService projectSettingsService,
            ISaveWorkspaceChangesService saveWorkspaceChangesService,
            IProjectScopeService projectScopeService,
            IProjectSettingLocationService projectSettingLocationService,
            IServiceLocator serviceLocator,
            ITypeFactory typeFactory)
            : base(projectManager)
        {
            Argument.IsNotNull(() => projectManager);
            Argument.IsNotNull(() => projectScopeService);
            Argument.IsNotNull(() => projectSettingLocationService);
            Argument.IsNotNull(() => typeFactory);

            _projectScopeService = projectScopeService;
            _projectSettingLocationService = projectSettingLocationService;
            _serviceLocator = serviceLocator;
            _typeFactory = typeFactory;

            // Creating the item through the type factory lets its own dependencies be injected.
            // The initializer is set right afterwards, so the item calls back into this watcher's
            // virtual method.
            _workspaceManagementProjectWorkflowItem = _typeFactory.CreateInstance<WorkspaceManagementProjectWorkflowItem>();
            _workspaceManagementProjectWorkflowItem.WorkspaceManagerInitializer = InitializeWorkspaceManagerAsync;
        }

        #region Properties
        /// <summary>
        /// The value is read from and written to the item directly; the watcher keeps no copy.
        /// </summary>
        public bool CreateInMemoryWorkspaceBackups
        {
            get { return _workspaceManagementProjectWorkflowItem.CreateInMemoryWorkspaceBackups; }
            set { _workspaceManagementProjectWorkflowItem.CreateInMemoryWorkspaceBackups = value; }
        }

        public bool ManageScopesWhenNoProjectsAreLoaded
        {
            get { return _workspaceManagementProjectWorkflowItem.ManageScopesWhenNoProjectsAreLoaded; }
            set { _workspaceManagementProjectWorkflowItem.ManageScopesWhenNoProjectsAreLoaded = value; }
        }
        #endregion

        #region Methods
        protected override Task OnLoadingFailedAsync(string location, Exception exception, IValidationContext validationContext)
        {
            return _workspaceManagementProjectWorkflowItem.LoadingFailedAsync(location, exception, validationContext);
        }

        /// <summary>
        /// Sealed, so subclasses cannot change load handling. Loading is always passed to the item
        /// unchanged.
        /// </summary>
        protected sealed override Task OnLoadedAsync(IProject project)
        {
            return _workspaceManagementProjectWorkflowItem.LoadedAsync(project);
        }

        /// <summary>
        /// Returning early when another handler has already cancelled keeps that veto in place.
        /// Otherwise the item's answer is inverted: if it returns false, e.Cancel becomes true and
        /// the refresh stops.
        /// </summary>
        protected override async Task OnRefreshingAsync(ProjectCancelEventArgs e)
        {
            if (e.Cancel)
            {
                return;
            }

            e.Cancel = !await _workspaceManagementProjectWorkflowItem.RefreshingAsync(e.Project);
        }

        /// <summary>
        /// Uses the same veto rule as refreshing. The item is consulted only while the close is
        /// still allowed, and a false answer cancels it.
        /// </summary>
        protected override async Task OnClosingAsync(ProjectCancelEventArgs e)
        {
            if (e.Cancel)
            {
                return;
            }

            e.Cancel = !await _workspaceManagementProjectWorkflowItem.ClosingAsync(e.Project);
        }

        protected override Task OnClosedAsync(IProject project)
        {
            return _workspaceManagementProjectWorkflowItem.ClosedAsync(project);
        }

        protected override Task OnActivatedAsync(IProject oldProject, IProject newProject)
        {
            return _workspaceManagementProjectWorkflowItem.ActivatedAsync(oldProject, newProject);
        }

        /// <summary>
        /// The three public workspace operations are plain pass-throughs. Callers can start them on
        /// the watcher without reaching the item.
        /// </summary>
        public Task InitializeAsync()
        {
            return _workspaceManagementProjectWorkflowItem.InitializeAsync();
        }

        public Task RememberLastWorkspaceAsync()
        {
            return _workspaceManagementProjectWorkflowItem.RememberLastWorkspaceAsync();
        }

        public Task RestoreLastWorkspaceAsync()
        {
            return _workspaceManagementProjectWorkflowItem.RestoreLastWorkspaceAsync();
        }

        /// <summary>
        /// The item receives this method through WorkspaceManagerInitializer. The default completes
        /// at once and leaves the manager as it is.
        /// </summary>
        protected virtual Task InitializeWorkspaceManagerAsync(IWorkspaceManager workspaceManager)
        {
            return TaskHelper.Completed;
        }

        /// <summary>
        /// Only InitializeWorkspaceManagerAsync was handed to the item in the constructor. This and
        /// the next two virtuals simply forward calls made through the watcher.
        /// </summary>
        protected virtual void RegisterTypes(object scope)
        {
            _workspaceManagementProjectWorkflowItem.RegisterTypes(scope);
        }

        protected virtual IWorkspaceManager ResolveWorkspaceManager(IProject project, object scope)
        {
            return _workspaceManagementProjectWorkflowItem.ResolveWorkspaceManager(project, scope);
        }

        protected virtual Task RestoreLastWorkspaceAsync(IProject project)
        {
            return _workspaceManagementProjectWorkflowItem.RestoreLastWorkspaceAsync(project);
        }
        #endregion

        #region IWorkspaceManagementProjectWorkflowItem Members
        public int UniqueIdentifier => _workspaceManagementProjectWorkflowItem.UniqueIdentifier;

        public string ConfigurationScope
        {
            get { return _workspaceManagementProjectWorkflowItem.ConfigurationScope; }
            set { _workspaceManagementProjectWorkflowItem.ConfigurationScope = value; }
        }

        public object ServiceLocatorScope
        {
            get { return _workspaceManagementProjectWorkflowItem.ServiceLocatorScope; }
            set { _workspaceManagementProjectWorkflowItem.ServiceLocatorScope = value; }
        }

        public virtual string GetConfigurationKey(string key)
        {
            return _workspaceManagementProjectWorkflowItem.GetConfigurationKey(key);
        }

        /// <summary>
        /// A null project is passed on as it is, and the item chooses the scope.
        /// </summary>
        public virtual object GetServiceLocatorScope(IProject project = null)
        {
            return _workspaceManagementProjectWorkflowItem.GetServiceLocatorScope(project);
        }
        #endregion
    }
}
