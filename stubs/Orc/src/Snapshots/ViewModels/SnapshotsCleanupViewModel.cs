// Stand-in for Orc.Snapshots' clean-up dialog view model, written for this project; holds only the members the project calls.
// Lists the snapshots of the manager, newest first; saving removes the selected ones and saves the manager.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Catel;
using Catel.MVVM;

namespace Orc.Snapshots.ViewModels
{
    public class SnapshotsCleanupViewModel : ViewModelBase
    {
        private readonly ISnapshotManager _snapshotManager;

        public SnapshotsCleanupViewModel(ISnapshotManager snapshotManager)
        {
            Argument.IsNotNull(nameof(snapshotManager), snapshotManager);

            _snapshotManager = snapshotManager;

            Title = "Clean up snapshots";
            Snapshots = snapshotManager.Snapshots.OrderByDescending(x => x.Created).ToList();
        }

        public List<ISnapshot> Snapshots { get; }

        public ObservableCollection<ISnapshot> SelectedSnapshots { get; } = new ObservableCollection<ISnapshot>();

        protected override async Task<bool> SaveAsync()
        {
            foreach (var snapshot in SelectedSnapshots.ToList())
            {
                _snapshotManager.Remove(snapshot);
            }

            await _snapshotManager.SaveAsync();

            return true;
        }
    }
}
