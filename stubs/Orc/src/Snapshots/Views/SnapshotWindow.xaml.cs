// Stand-in for Orc.Snapshots' snapshot dialog, written for this project; holds only the members the project calls.
// The window of SnapshotViewModel: OK saves the title to the snapshot, Cancel leaves it.
using Catel.Windows;

namespace Orc.Snapshots.Views
{
    public partial class SnapshotWindow : DataWindow
    {
        public SnapshotWindow()
        {
            InitializeComponent();
        }
    }
}
