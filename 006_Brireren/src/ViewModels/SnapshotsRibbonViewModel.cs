/*
 * Connects the snapshots ribbon tab to the snapshot manager of the current snapshot scope. When
 * the scope service reports a new scope, the value is copied into the Scope property on the
 * dispatcher, and that property's change callback swaps managers. The old manager is unhooked and
 * dropped, and a new one is resolved for the scope and loaded. The manager's restore event feeds
 * LastRestoredSnapshotTitle, which is cleared when a project closes. The create and cleanup
 * commands need an active project, and project load, activation and close events re-evaluate them.
 */
namespace Brireren.ViewModels
{
    using System.Threading.Tasks;
    using Catel;
    using Catel.Data;
    using Catel.IoC;
    using Catel.Logging;
    using Catel.MVVM;
    using Catel.Services;
    using Catel.Threading;
    using Brireren.Services;
    using Orc.ProjectManagement;
    using Orc.Snapshots;
    using Orc.Snapshots.ViewModels;

    /// <summary>
    /// View model for the snapshots ribbon tab.
    /// </summary>
    public class SnapshotsRibbonViewModel : ViewModelBase
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(SnapshotsRibbonViewModel));

        #region Fields
        private readonly ISnapshotScopeService _snapshotScopeService;
        private readonly IUIVisualizerService _uiVisualizerService;
        private readonly IServiceLocator _serviceLocator;
        private readonly IMessageService _messageService;
        private readonly IDispatcherService _dispatcherService;
        /// <summary>
        /// Project manager events only refresh command state and the restored title; no project
        /// data is read here.
        /// </summary>
        private readonly IProjectManager _projectManager;

        /// <summary>
        /// Manager for the current scope. It is null before initialization and after close, and it
        /// is replaced on every scope change.
        /// </summary>
        private ISnapshotManager _snapshotManager;
        /// <summary>
        /// Keeps UpdateSnapshotManagerAsync from running twice at the same time.
        /// </summary>
        private bool _updatingSnapshotManager;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="SnapshotsRibbonViewModel" /> class.
        /// </summary>
        public SnapshotsRibbonViewModel(ISnapshotScopeService snapshotScopeService, IUIVisualizerService uiVisualizerService, 
            IServiceLocator serviceLocator, IMessageService messageService, IDispatcherService dispatcherService,
            IProjectManager projectManager)
        {
            Argument.IsNotNull(() => snapshotScopeService);
            Argument.IsNotNull(() => uiVisualizerService);
            Argument.IsNotNull(() => serviceLocator);
            Argument.IsNotNull(() => messageService);
            Argument.IsNotNull(() => dispatcherService);
            Argument.IsNotNull(() => projectManager);

            _snapshotScopeService = snapshotScopeService;
            _uiVisualizerService = uiVisualizerService;
            _serviceLocator = serviceLocator;
            _messageService = messageService;
            _dispatcherService = dispatcherService;
            _projectManager = projectManager;

            // Both commands are enabled only while a project is active, and the project event
            // handlers invalidate them so the ribbon updates.
            CreateSnapshot = new TaskCommand(OnCreateSnapshotExecuteAsync, () => _projectManager.ActiveProject is not null);
            CleanupSnapshots = new TaskCommand(OnCleanupSnapshotsExecuteAsync, () => _projectManager.ActiveProject is not null);
        }
        #endregion

        #region Properties
        public string LastRestoredSnapshotTitle
        {
            get { return GetValue<string>(LastRestoredSnapshotTitleProperty); }
            set { SetValue(LastRestoredSnapshotTitleProperty, value); }
        }

        public static readonly PropertyData LastRestoredSnapshotTitleProperty = RegisterProperty(nameof(LastRestoredSnapshotTitle), typeof(string), null);

        public object Scope
        {
            get { return GetValue<object>(ScopeProperty); }
            set { SetValue(ScopeProperty, value); }
        }

        /// <summary>
        /// Any change to Scope, including the one made in OnSnapshotScopeChanged, starts a snapshot
        /// manager swap through OnScopeChanged.
        /// </summary>
        public static readonly PropertyData ScopeProperty = RegisterProperty(nameof(Scope), typeof(object), null,
            (sender, e) => ((SnapshotsRibbonViewModel)sender).OnScopeChanged());
        #endregion

        #region Commands
        public TaskCommand CreateSnapshot { get; private set; }

        private async Task OnCreateSnapshotExecuteAsync()
        {
            var snapshot = new Snapshot();

            // The dialog fills in the new snapshot's title; a false or null result cancels without
            // touching any snapshot.
            var result = await _uiVisualizerService.ShowDialogAsync<SnapshotViewModel>(snapshot);
            if (result ?? false)
            {
                // Titles act as keys, so an existing snapshot with the same title is removed
                // before the new one is created.
                var existingSnapshot = _snapshotManager.FindSnapshot(snapshot.Title);
                if (existingSnapshot is not null)
                {
                    var messageResult = await _messageService.ShowAsync(
                        $"Snapshot '{snapshot}' already exists. Are you sure you want to overwrite the existing snapshot?", 
                        "Are you sure?", MessageButton.YesNo, MessageImage.None);

                    // Any answer other than Yes keeps the existing snapshot and creates nothing.
                    if (messageResult != Catel.Services.MessageResult.Yes)
                    {
                        return;
                    }

                    _snapshotManager.Remove(existingSnapshot);
                }

                // Relies on _snapshotManager having been activated in InitializeAsync.
                await _snapshotManager.CreateSnapshotAndSaveAsync(snapshot.Title);
            }
        }

        public TaskCommand CleanupSnapshots { get; private set; }

        private Task OnCleanupSnapshotsExecuteAsync()
        {
            return _uiVisualizerService.ShowDialogAsync<SnapshotsCleanupViewModel>();
        }
        #endregion

        #region Methods
        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            _snapshotScopeService.ScopeChanged += OnSnapshotScopeChanged;

            _projectManager.ProjectLoadedAsync += OnProjectManagerProjectLoadedAsync;
            _projectManager.ProjectActivatedAsync += OnProjectManagerProjectActivatedAsync;
            _projectManager.ProjectClosedAsync += OnProjectManagerProjectClosedAsync;

            // Loads the manager for the scope that is current at initialization.
            await UpdateSnapshotManagerAsync();
        }

        protected override Task CloseAsync()
        {
            _snapshotScopeService.ScopeChanged -= OnSnapshotScopeChanged;

            _projectManager.ProjectLoadedAsync -= OnProjectManagerProjectLoadedAsync;
            _projectManager.ProjectActivatedAsync -= OnProjectManagerProjectActivatedAsync;
            _projectManager.ProjectClosedAsync -= OnProjectManagerProjectClosedAsync;

            // Unhooks the restore event, so the manager no longer updates a closed view model.
            DeactivateSnapshotManager();

            return base.CloseAsync();
        }

        private void OnSnapshotScopeChanged(object sender, ScopeChangedEventArgs e)
        {
            // The scope is read again from the service rather than from the event arguments, and
            // it is assigned through the dispatcher service.
            _dispatcherService.Invoke(() => Scope = _snapshotScopeService.GetScope(), true);
        }

        private Task OnProjectManagerProjectLoadedAsync(object sender, ProjectEventArgs e)
        {
            ViewModelCommandManager.InvalidateCommands(true);
            return TaskHelper.Completed;
        }

        private Task OnProjectManagerProjectActivatedAsync(object sender, ProjectUpdatedEventArgs e)
        {
            ViewModelCommandManager.InvalidateCommands(true);
            return TaskHelper.Completed;
        }

        private Task OnProjectManagerProjectClosedAsync(object sender, ProjectEventArgs e)
        {
            // The restored title belongs to the project that just closed, so it is cleared.
            LastRestoredSnapshotTitle = null;
            ViewModelCommandManager.InvalidateCommands(true);
            return TaskHelper.Completed;
        }

        /// <summary>
        /// The method is async void because the property change callback that calls it cannot
        /// await.
        /// </summary>
        private async void OnScopeChanged()
        {
            await UpdateSnapshotManagerAsync();
        }

        private async Task UpdateSnapshotManagerAsync()
        {
            // A call that arrives while a swap is in progress, including during LoadAsync, is
            // dropped rather than queued.
            if (_updatingSnapshotManager)
            {
                return;
            }

            try
            {
                _updatingSnapshotManager = true;

                // The old manager is released before the new one is resolved, so restore events
                // from the previous scope no longer reach this view model.
                DeactivateSnapshotManager();
                await ActivateSnapshotManagerAsync();
            }
            finally
            {
                _updatingSnapshotManager = false;
            }
        }

        private async Task ActivateSnapshotManagerAsync()
        {
            Log.Debug("Activating snapshot manager");

            var scope = _snapshotScopeService.GetScope();

            // The scope object is passed as the resolve tag to ResolveType.
            _snapshotManager = _serviceLocator.ResolveType<ISnapshotManager>(scope);
            _snapshotManager.SnapshotRestored += OnSnapshotManagerSnapshotRestored;

            await _snapshotManager.LoadAsync();
        }

        private void DeactivateSnapshotManager()
        {
            Log.Debug("Deactivating snapshot manager");

            if (_snapshotManager is not null)
            {
                _snapshotManager.SnapshotRestored -= OnSnapshotManagerSnapshotRestored;
                _snapshotManager = null;
            }
        }

        private void OnSnapshotManagerSnapshotRestored(object sender, SnapshotEventArgs e)
        {
            // The title is null when the event carries no snapshot.
            LastRestoredSnapshotTitle = e.Snapshot?.Title;
        }
        #endregion
    }
}
