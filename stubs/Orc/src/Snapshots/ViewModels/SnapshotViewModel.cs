// Stand-in for Orc.Snapshots' snapshot dialog view model, written for this project; holds only the members the project calls.
// Edits the title of the given snapshot; the title is written to the snapshot only when the dialog is saved.
using System.Threading.Tasks;
using Catel;
using Catel.Data;
using Catel.MVVM;

namespace Orc.Snapshots.ViewModels
{
    public class SnapshotViewModel : ViewModelBase
    {
        private readonly ISnapshot _snapshot;

        public SnapshotViewModel(ISnapshot snapshot)
        {
            Argument.IsNotNull(nameof(snapshot), snapshot);

            _snapshot = snapshot;

            Title = "Snapshot";
            SnapshotTitle = snapshot.Title;
        }

        public string SnapshotTitle
        {
            get { return GetValue<string>(SnapshotTitleProperty); }
            set { SetValue(SnapshotTitleProperty, value); }
        }

        public static readonly PropertyData SnapshotTitleProperty = RegisterProperty(nameof(SnapshotTitle), typeof(string));

        protected override Task<bool> SaveAsync()
        {
            if (string.IsNullOrWhiteSpace(SnapshotTitle))
            {
                return Task.FromResult(false);
            }

            _snapshot.Title = SnapshotTitle.Trim();

            return Task.FromResult(true);
        }
    }
}
