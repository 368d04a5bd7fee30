// Stand-in for Orc.Snapshots' clean-up dialog, written for this project; holds only the members the project calls.
// The window of SnapshotsCleanupViewModel: the snapshots selected in the list are the view model's SelectedSnapshots.
using System.Windows.Controls;
using Catel.Windows;
using Orc.Snapshots.ViewModels;

namespace Orc.Snapshots.Views
{
    public partial class SnapshotsCleanupWindow : DataWindow
    {
        public SnapshotsCleanupWindow()
        {
            InitializeComponent();
        }

        private void OnSnapshotsSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selectedSnapshots = (ViewModel as SnapshotsCleanupViewModel)?.SelectedSnapshots;
            if (selectedSnapshots is null)
            {
                return;
            }

            foreach (ISnapshot snapshot in e.RemovedItems)
            {
                selectedSnapshots.Remove(snapshot);
            }

            foreach (ISnapshot snapshot in e.AddedItems)
            {
                selectedSnapshots.Add(snapshot);
            }
        }
    }
}
