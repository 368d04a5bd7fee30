/*
 * Mirrors the tab service's ordered tab groups into a bindable collection and decides whether
 * group headers are shown. After initialization, each group-added, tab-added or tab-removed event
 * rebuilds the whole list through Update, and CloseAsync detaches those handlers. Visibility needs
 * SingleActiveContent off, ShowTabGroups on and at least one group with a non-blank name.
 */
namespace Brireren.ViewModels
{
    using System.Linq;
    using System.Threading.Tasks;
    using Catel;
    using Catel.Collections;
    using Catel.MVVM;
    using Brireren.Services;

    public class TabsHostViewModel : ViewModelBase
    {
        private readonly ITabService _tabService;

        public TabsHostViewModel(ITabService tabService)
        {
            Argument.IsNotNull(() => tabService);

            _tabService = tabService;

            TabGroups = new FastObservableCollection<ITabGroup>();
        }

        public FastObservableCollection<ITabGroup> TabGroups { get; private set; }

        public bool AreTabGroupsVisible { get; private set { field = value; RaisePropertyChanged(nameof(AreTabGroupsVisible)); } }

        public bool ShowTabGroups { get; set { field = value; RaisePropertyChanged(nameof(ShowTabGroups)); } }

        public bool SingleActiveContent { get; set { field = value; RaisePropertyChanged(nameof(SingleActiveContent)); } }

        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            _tabService.TabGroupAdded += OnTabServiceTabGroupAdded;
            _tabService.TabAdded += OnTabServiceTabAdded;
            _tabService.TabRemoved += OnTabServiceTabRemoved;

            // Fills the list once up front, so groups that existed before the subscription are
            // shown too.
            Update();
        }

        protected override async Task CloseAsync()
        {
            _tabService.TabGroupAdded -= OnTabServiceTabGroupAdded;
            _tabService.TabAdded -= OnTabServiceTabAdded;
            _tabService.TabRemoved -= OnTabServiceTabRemoved;

            await base.CloseAsync();
        }

        private void OnTabServiceTabGroupAdded(object sender, TabGroupEventArgs e)
        {
            Update();
        }

        private void OnTabServiceTabAdded(object sender, TabItemEventArgs e)
        {
            Update();
        }

        private void OnTabServiceTabRemoved(object sender, TabItemEventArgs e)
        {
            Update();
        }

        private void Update()
        {
            // Notifications are suspended while the contents are replaced and visibility is
            // recomputed, so bindings see the change as a batch when the scope ends rather than
            // one event per item.
            using (TabGroups.SuspendChangeNotifications())
            {
                TabGroups.ReplaceRange(_tabService.GetOrderedTabGroups());
                UpdateAreTabGroupsVisible();
            }

            RaisePropertyChanged(nameof(TabGroups));
        }

        private void UpdateAreTabGroupsVisible()
        {
            if (SingleActiveContent)
            {
                AreTabGroupsVisible = false;
                return;
            }

            if (!ShowTabGroups)
            {
                AreTabGroupsVisible = false;
                return;
            }

            // Example: groups named blank and "Main" give true, and all blank names give false.
            AreTabGroupsVisible = TabGroups.Any(x => !string.IsNullOrWhiteSpace(x.Name));
        }
    }
}
