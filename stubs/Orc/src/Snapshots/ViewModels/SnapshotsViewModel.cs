// Stand-in for Orc.Snapshots' snapshot list view model, written for this project; holds only the members the project calls.
// Lists the snapshots of the snapshot manager registered for Scope (the default one when Scope is null), newest first, and
// restores the one chosen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Catel;
using Catel.Data;
using Catel.IoC;
using Catel.MVVM;

namespace Orc.Snapshots.ViewModels
{
    public class SnapshotsViewModel : ViewModelBase
    {
        private readonly IServiceLocator _serviceLocator;
        private ISnapshotManager _snapshotManager;

        public SnapshotsViewModel(IServiceLocator serviceLocator)
        {
            Argument.IsNotNull(nameof(serviceLocator), serviceLocator);

            _serviceLocator = serviceLocator;

            RestoreSnapshot = new TaskCommand<ISnapshot>(OnRestoreSnapshotExecuteAsync, x => x is not null && _snapshotManager is not null);
        }

        public object Scope
        {
            get { return GetValue<object>(ScopeProperty); }
            set { SetValue(ScopeProperty, value); }
        }

        public static readonly PropertyData ScopeProperty = RegisterProperty(nameof(Scope), typeof(object), null,
            (sender, e) => ((SnapshotsViewModel)sender).UpdateSnapshotManager());

        public List<ISnapshot> Snapshots
        {
            get { return GetValue<List<ISnapshot>>(SnapshotsProperty); }
            private set { SetValue(SnapshotsProperty, value); }
        }

        public static readonly PropertyData SnapshotsProperty = RegisterProperty(nameof(Snapshots), typeof(List<ISnapshot>), () => new List<ISnapshot>());

        public TaskCommand<ISnapshot> RestoreSnapshot { get; }

        private Task OnRestoreSnapshotExecuteAsync(ISnapshot snapshot) => _snapshotManager.RestoreSnapshotAsync(snapshot);

        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            UpdateSnapshotManager();
        }

        protected override Task CloseAsync()
        {
            SetSnapshotManager(null);

            return base.CloseAsync();
        }

        private void UpdateSnapshotManager()
        {
            if (IsInitialized && !IsClosed)
            {
                SetSnapshotManager(_serviceLocator.ResolveType<ISnapshotManager>(Scope));
            }
        }

        private void SetSnapshotManager(ISnapshotManager snapshotManager)
        {
            if (_snapshotManager is not null)
            {
                _snapshotManager.Loaded -= OnSnapshotsChanged;
                _snapshotManager.SnapshotAdded -= OnSnapshotsChanged;
                _snapshotManager.SnapshotRestored -= OnSnapshotsChanged;
            }

            _snapshotManager = snapshotManager;

            if (snapshotManager is not null)
            {
                snapshotManager.Loaded += OnSnapshotsChanged;
                snapshotManager.SnapshotAdded += OnSnapshotsChanged;
                snapshotManager.SnapshotRestored += OnSnapshotsChanged;
            }

            OnSnapshotsChanged(this, EventArgs.Empty);
        }

        private void OnSnapshotsChanged(object sender, EventArgs e)
        {
            Snapshots = _snapshotManager?.Snapshots.OrderByDescending(x => x.Created).ToList() ?? new List<ISnapshot>();
        }
    }
}
