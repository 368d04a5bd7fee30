// Stand-in for Orc.Snapshots' snapshot list, written for this project; holds only the members the project calls.
// Scope picks the snapshot manager whose snapshots are listed (see SnapshotsViewModel).
using System.Windows;
using Catel.MVVM.Views;
using Catel.Windows.Controls;

namespace Orc.Snapshots.Views
{
    public partial class SnapshotsView : UserControl
    {
        public static readonly DependencyProperty ScopeProperty = DependencyProperty.Register(nameof(Scope), typeof(object),
            typeof(SnapshotsView), new PropertyMetadata(null));

        public SnapshotsView()
        {
            InitializeComponent();
        }

        [ViewToViewModel(MappingType = ViewToViewModelMappingType.ViewToViewModel)]
        public object Scope
        {
            get { return GetValue(ScopeProperty); }
            set { SetValue(ScopeProperty, value); }
        }
    }
}
