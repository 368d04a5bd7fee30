/*
 * Keeps a ribbon's workspace selector in step with the workspace manager that matches the current
 * scope. Scope changes come from the Scope property, the scope service's ScopeChanged event or
 * project activation. They lead to UpdateWorkspaceManager, which unhooks the old manager, resolves
 * a new one by scope from the service locator and copies its workspace into CurrentWorkspace on
 * the dispatcher. A selection made in the UI flows the other way, asking the manager to switch
 * unless the change came from the manager itself. Two flags stop these directions from feeding
 * back into each other, and the save and create commands act on whichever manager is active.
 */
using System;
using System.Threading.Tasks;
using Catel;
using Catel.Data;
using Catel.IoC;
using Catel.Logging;
using Catel.MVVM;
using Catel.Services;
using Brireren.Services;
using Orc.ProjectManagement;
using Orc.WorkspaceManagement;
using Orc.WorkspaceManagement.ViewModels;

namespace Brireren.ViewModels
{
    public class WorkspacesRibbonViewModel : ViewModelBase
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(WorkspacesRibbonViewModel));

        #region Services
        private readonly IUIVisualizerService _uiVisualizerService;
        private readonly IServiceLocator _serviceLocator;
        private readonly IDispatcherService _dispatcherService;
        /// <summary>
        /// Not readonly because UpdateWorkspaceScopeService replaces it whenever Scope changes,
        /// moving the ScopeChanged handler to the new instance.
        /// </summary>
        private IWorkspaceScopeService _workspaceScopeService;
        private readonly IMessageService _messageService;
        private readonly IProjectManager _projectManager;
        #endregion

        #region Fields
        /// <summary>
        /// Manager for the current scope, replaced on every UpdateWorkspaceManager; null after
        /// DeactivateWorkspaceManager until the next activation, and after CloseAsync.
        /// </summary>
        private IWorkspaceManager _workspaceManager;

        /// <summary>
        /// True while UpdateWorkspaceManager runs, so a nested call returns at once instead of
        /// tearing down the manager being set up.
        /// </summary>
        private bool _updatingWorkspaceManager;
        /// <summary>
        /// True while UpdateCurrentWorkspace copies the manager's workspace into CurrentWorkspace,
        /// so OnCurrentWorkspaceChanged does not send that same workspace back to the manager.
        /// </summary>
        private bool _updatingCurrentWorkspace;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the property value.
        /// </summary>
        public IWorkspace CurrentWorkspace
        {
            get { return GetValue<IWorkspace>(CurrentWorkspaceProperty); }
            set { SetValue(CurrentWorkspaceProperty, value); }
        }

        /// <summary>
        /// The workspaces of the active manager, offered for selection; refreshed with CurrentWorkspace.
        /// </summary>
        public System.Collections.Generic.IEnumerable<IWorkspace> Workspaces => _workspaceManager?.Workspaces;

        /// <summary>
        /// Any change through the setter runs OnCurrentWorkspaceChanged, which passes the selection
        /// on to the active manager.
        /// </summary>
        public static readonly PropertyData CurrentWorkspaceProperty = RegisterProperty(nameof(CurrentWorkspace), typeof(IWorkspace),
            propertyChangedEventHandler: (sender, e) => ((WorkspacesRibbonViewModel)sender).OnCurrentWorkspaceChanged());

        /// <summary>
        /// Gets or sets the property value.
        /// </summary>
        public object Scope
        {
            get { return GetValue<object>(ScopeProperty); }
            set { SetValue(ScopeProperty, value); }
        }

        /// <summary>
        /// Set from outside; any change re-resolves the scope service and then rebuilds the
        /// manager.
        /// </summary>
        public static readonly PropertyData ScopeProperty = RegisterProperty(nameof(Scope), typeof(object),
            propertyChangedEventHandler: (sender, e) => ((WorkspacesRibbonViewModel)sender).OnScopeChanged());

        /// <summary>
        /// Gets or sets the property value.
        /// </summary>
        public object WorkspaceScope
        {
            get { return GetValue<object>(WorkspaceScopeProperty); }
            private set { SetValue(WorkspaceScopeProperty, value); }
        }

        /// <summary>
        /// Scope under which the active manager was resolved; CreateWorkspace gives new workspaces
        /// this scope.
        /// </summary>
        public static readonly PropertyData WorkspaceScopeProperty = RegisterProperty(nameof(WorkspaceScope), typeof(object));
        #endregion

        public WorkspacesRibbonViewModel(IUIVisualizerService uiVisualizerService, 
            IServiceLocator serviceLocator, IDispatcherService dispatcherService, IWorkspaceScopeService workspaceScopeService,
            IMessageService messageService, IProjectManager projectManager)
        {
            Argument.IsNotNull(() => uiVisualizerService);
            Argument.IsNotNull(() => serviceLocator);
            Argument.IsNotNull(() => dispatcherService);
            Argument.IsNotNull(() => workspaceScopeService);
            Argument.IsNotNull(() => messageService);
            Argument.IsNotNull(() => projectManager);

            _uiVisualizerService = uiVisualizerService;
            _serviceLocator = serviceLocator;
            _dispatcherService = dispatcherService;
            _workspaceScopeService = workspaceScopeService;
            _messageService = messageService;
            _projectManager = projectManager;

            // Only SaveWorkspace has a can-execute check; CreateWorkspace is always enabled.
            SaveWorkspace = new TaskCommand(OnSaveWorkspaceExecuteAsync, OnSaveWorkspaceCanExecute);
            CreateWorkspace = new TaskCommand(OnCreateWorkspaceExecuteAsync);
        }

        #region Properties
        /// <summary>
        /// Gets the SaveWorkspace command.
        /// </summary>
        public TaskCommand SaveWorkspace { get; private set; }

        /// <summary>
        /// Method to check whether the SaveWorkspace command can be executed.
        /// </summary>
        /// <returns><c>true</c> if the command can be executed; otherwise <c>false</c></returns>
        private bool OnSaveWorkspaceCanExecute()
        {
            var currentWorkspace = CurrentWorkspace;
            if (currentWorkspace is null)
            {
                return false;
            }

            // Workspaces marked as not editable can never be saved over.
            if (!currentWorkspace.CanEdit)
            {
                return false;
            }

            // cannot save "Default"
            return !string.Equals(currentWorkspace.Title, "Default", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Method to invoke when the SaveWorkspace command is executed.
        /// </summary>
        private Task OnSaveWorkspaceExecuteAsync()
        {
            // Acts on the active manager, so the result depends on which scope's manager is active
            // when the command runs.
            return _workspaceManager.StoreAndSaveAsync();
        }

        /// <summary>
        /// Gets the CreateWorkspace command.
        /// </summary>
        public TaskCommand CreateWorkspace { get; private set; }

        /// <summary>
        /// Method to invoke when the CreateWorkspace command is executed.
        /// </summary>
        private async Task OnCreateWorkspaceExecuteAsync()
        {
            // Read once, so the new workspace carries the scope of the manager that was active
            // when the command started.
            var workspaceScope = WorkspaceScope;
            var workspace = new Workspace
            {
                Scope = workspaceScope
            };

            // The dialog edits the workspace in place; a null result counts as cancel through the
            // ?? false.
            var result = await _uiVisualizerService.ShowDialogAsync<WorkspaceViewModel>(workspace);

            if (result ?? false)
            {
                // Check if the workspace already exists
                var workspaceTitle = workspace.Title;
                // Lookup by title in the active manager; creating "Analysis" while "Analysis"
                // exists finds the old entry and asks before overwriting it.
                IWorkspace existingWorkspace = _workspaceManager.FindWorkspace(workspaceTitle);
                if (existingWorkspace is not null)
                {
                    var messageResult = await _messageService.ShowAsync(
                        $"Workspace '{workspace}' already exists. Are you sure you want to overwrite the existing workspace?", "Are you sure?",
                        MessageButton.YesNo);
                    // Any answer other than Yes leaves both workspaces untouched.
                    if (messageResult != MessageResult.Yes)
                    {
                        return;
                    }

                    // Temporary rename title
                    workspace.Title = $"_1T2e3m4p5o6r7a8ry_{workspaceTitle}";
                }

                // The new workspace is stored, added and saved before the old one is removed, and
                // a temporary title keeps the two distinct while both are in the manager.
                await _workspaceManager.StoreWorkspaceAsync(workspace);
                await _workspaceManager.AddAsync(workspace);
                await _workspaceManager.SaveAsync();

                // Overwrite trace for "Analysis": saved first under the prefixed title beside the
                // old entry, then the old entry is removed, the new one renamed back to "Analysis"
                // and saved again.
                if (existingWorkspace is not null)
                {
                    await _workspaceManager.RemoveAsync(existingWorkspace);

                    workspace.Title = workspaceTitle;
                    await _workspaceManager.SaveAsync();
                }

                // Switches only after the workspace is saved under its final title.
                await _workspaceManager.SetWorkspaceAsync(workspace);
            }
        }
        #endregion

        #region Methods
        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            // Hooks the scope service given to the constructor; UpdateWorkspaceScopeService may
            // later swap it for another.
            _workspaceScopeService.ScopeChanged += OnWorkspaceScopeServiceScopeChanged;

            // Project activation is handled like a Scope change, re-resolving the scope service
            // and the manager.
            _projectManager.ProjectActivatedAsync += OnProjectActivatedAsync;

            // First activation, using the injected scope service.
            UpdateWorkspaceManager();
        }

        private async Task OnProjectActivatedAsync(object? sender, ProjectUpdatedEventArgs e)
        {
            OnScopeChanged();
        }

        protected override Task CloseAsync()
        {
            if (_workspaceScopeService is not null)
            {
                _workspaceScopeService.ScopeChanged -= OnWorkspaceScopeServiceScopeChanged;
            }

            _projectManager.ProjectActivatedAsync -= OnProjectActivatedAsync;

            // Unhooks WorkspaceUpdated and clears the manager, so no further CurrentWorkspace
            // updates follow.
            DeactivateWorkspaceManager();

            return base.CloseAsync();
        }

        #region Event handlers

        private void OnWorkspaceScopeServiceScopeChanged(object? sender, ScopeChangedEventArgs e)
        {
            // Runs the rebuild synchronously through the dispatcher because it sets bound
            // properties.
            _dispatcherService.Invoke(() =>
            {
                UpdateWorkspaceManager();
            });
        }

        private void OnCurrentWorkspaceChanged()
        {
            // Skips changes made by UpdateCurrentWorkspace, which already reflect the manager's
            // own state.
            if (_updatingCurrentWorkspace)
            {
                return;
            }

            _workspaceManager.SetWorkspaceAsync(CurrentWorkspace);
        }

        private void OnScopeChanged()
        {
            UpdateWorkspaceScopeService();
        }

        private void UpdateWorkspaceScopeService()
        {
            var scope = Scope;

            if (_workspaceScopeService is not null)
            {
                // Unhooks the old service before replacing it, so it can no longer trigger
                // rebuilds.
                _workspaceScopeService.ScopeChanged -= OnWorkspaceScopeServiceScopeChanged;
            }

            Log.Debug($"Resolving workspace scope service based on new scope '{scope}'");

            // Failstate, can happen when workspace is not initialized yet
            _workspaceScopeService = _serviceLocator.ResolveType<IWorkspaceScopeService>(scope);
            // Falls back to the registration with a null tag when nothing is registered for this
            // scope.
            if (_workspaceScopeService is null)
            {
                _workspaceScopeService = _serviceLocator.ResolveType<IWorkspaceScopeService>(null);
            }

            _workspaceScopeService.ScopeChanged += OnWorkspaceScopeServiceScopeChanged;

            UpdateWorkspaceManager();
        }
        #endregion

        #region Workspace manager
        private void UpdateWorkspaceManager()
        {
            if (_updatingWorkspaceManager)
            {
                return;
            }

            try
            {
                _updatingWorkspaceManager = true;

                // Deactivating first leaves only one manager with the WorkspaceUpdated handler
                // attached.
                DeactivateWorkspaceManager();
                ActivateWorkspaceManager();

                UpdateCurrentWorkspace();
            }
            finally
            {
                _updatingWorkspaceManager = false;
            }
        }

        private void DeactivateWorkspaceManager()
        {
            Log.Debug("Deactivating workspace manager");

            if (_workspaceManager is not null)
            {
                _workspaceManager.WorkspaceUpdated -= OnWorkspaceChanged;
            }

            _workspaceManager = null;
        }

        private void ActivateWorkspaceManager()
        {
            Log.Debug($"Activating workspace manager");

            // The scope reported by the service is tried first and the Scope property is used only
            // as the fallback.
            var workspaceScope = _workspaceScopeService.GetScope();

            var workspaceManager = default(IWorkspaceManager);
            // If a manager is registered for the service's scope it is used; otherwise the manager
            // for Scope is resolved, and WorkspaceScope records which of the two was chosen.
            if (_serviceLocator.IsTypeRegistered<IWorkspaceManager>(workspaceScope))
            {
                WorkspaceScope = workspaceScope;
                workspaceManager = _serviceLocator.ResolveType<IWorkspaceManager>(workspaceScope);
            }
            else
            {
                WorkspaceScope = Scope;
                workspaceManager = _serviceLocator.ResolveType<IWorkspaceManager>(Scope);
            }
		
            _workspaceManager = workspaceManager;
            // Keeps CurrentWorkspace following workspace changes made inside the manager.
            _workspaceManager.WorkspaceUpdated += OnWorkspaceChanged;
        }

        private void OnWorkspaceChanged(object? sender, WorkspaceUpdatedEventArgs e)
        {
            UpdateCurrentWorkspace();
        }

        private void UpdateCurrentWorkspace()
        {
            // Runs at once on the UI thread or is queued otherwise, so CurrentWorkspace may change
            // after UpdateWorkspaceManager has returned and cleared its flag.
            _dispatcherService.BeginInvokeIfRequired(() =>
            {
                try
                {
                    _updatingCurrentWorkspace = true;

                    // The null-conditional covers a cleared manager, which leaves CurrentWorkspace
                    // null.
                    var currentWorkspace = _workspaceManager?.Workspace;

                    Log.Debug($"Updating current workspace to '{currentWorkspace?.Title}'");

                    RaisePropertyChanged(nameof(Workspaces));
                    CurrentWorkspace = currentWorkspace;
                }
                finally
                {
                    _updatingCurrentWorkspace = false;
                }
            });
        }
        #endregion
        #endregion
    }
}
