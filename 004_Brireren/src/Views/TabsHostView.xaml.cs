/*
 * Hosts the application's tab content and keeps the shared tab service pointed at the right tab
 * control. The tab service is resolved once when the view is built, and it is only used if the
 * registered implementation is a TabService. On load, the view hands the service either the
 * single-item or the multi-item tab control, depending on SingleActiveContent, and then subscribes
 * to the service's events. On unload, it removes those subscriptions. When a tab is added or
 * removed, the view refreshes every tab group header after a short queued delay.
 */
namespace Brireren.Views
{
    using System;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.ComponentModel;
    using Catel.IoC;
    using Catel.Windows;
    using Catel.Windows.Controls;
    using Catel.Windows.Markup;
    using Catel.Windows.Threading;
    using Brireren.Controls;
    using Catel.MVVM.Views;
    using ViewModels;
    using Services;

    /// <summary>
    /// Interaction logic for TabsHostView.xaml.
    /// </summary>
    public partial class TabsHostView : Catel.Windows.Controls.UserControl
    {
        #region Fields
        /// <summary>
        /// Holds null when the resolved ITabService is not a TabService, and every use below checks
        /// for that, so the view then does nothing with tabs.
        /// </summary>
        private readonly TabService _tabService;
        #endregion

        #region Dependency properties
        /// <summary>
        /// Defaults to true, but header refreshes read the view model's ShowTabGroups, so the
        /// view-wins mapping must push this value across for it to take effect.
        /// </summary>
        public static readonly DependencyProperty ShowTabGroupsProperty = DependencyProperty.Register(nameof(ShowTabGroups),
            typeof(bool), typeof(TabsHostView), new PropertyMetadata(true));
        /// <summary>
        /// Defaults to false, which means the multi-item tabControl is used until a true value
        /// arrives through the view model.
        /// </summary>
        public static readonly DependencyProperty SingleActiveContentProperty = DependencyProperty.Register(nameof(SingleActiveContent),
            typeof(bool), typeof(TabsHostView), new PropertyMetadata(false));

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        [ViewToViewModel(MappingType = ViewToViewModelMappingType.TwoWayViewWins)]
        public bool ShowTabGroups
        {
            get => (bool)GetValue(ShowTabGroupsProperty);
            set => SetValue(ShowTabGroupsProperty, value);
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        [ViewToViewModel(MappingType = ViewToViewModelMappingType.TwoWayViewWins)]
        public bool SingleActiveContent
        {
            get => (bool)GetValue(SingleActiveContentProperty);
            set => SetValue(SingleActiveContentProperty, value);
        }
        #endregion

        /// <summary>
        /// Registers this type with Catel's view-property detection, so the ViewToViewModel
        /// mappings on the properties above are picked up for every instance.
        /// </summary>
        static TabsHostView()
        {
            ViewExtensions.AutoDetectViewPropertiesToSubscribe(typeof(TabsHostView));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TabsHostView" /> class.
        /// </summary>
        public TabsHostView()
        {
            InitializeComponent();

            var serviceLocator = this.GetServiceLocator();
            // The `as` cast yields null instead of throwing when another ITabService
            // implementation is registered.
            _tabService = serviceLocator.ResolveType<ITabService>() as TabService;
        }

        #region Methods

        /// <summary>
        /// Called when the view is loaded.
        /// </summary>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected override void OnLoaded(EventArgs e)
        {
            base.OnLoaded(e);

            if (_tabService is not null)
            {
                // The tab control is set before the subscriptions are added, so any event the
                // service raises already targets a control.
                UpdateTabControl();

                // These handlers are attached on every load and removed on every unload, so a view
                // that is unloaded and loaded again never holds duplicate subscriptions, and the
                // service stops calling into a view it has unloaded.
                _tabService.SelectedTabGroupChanged += OnTabServiceSelectedTabGroupChanged;
                _tabService.TabAdded += OnTabServiceTabAdded;
                _tabService.TabRemoved += OnTabServiceTabRemoved;
            }
        }

        /// <summary>
        /// Called when the view is unloaded.
        /// </summary>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected override void OnUnloaded(EventArgs e)
        {
            if (_tabService is not null)
            {
                _tabService.SelectedTabGroupChanged -= OnTabServiceSelectedTabGroupChanged;
                _tabService.TabAdded -= OnTabServiceTabAdded;
                _tabService.TabRemoved -= OnTabServiceTabRemoved;
            }

            base.OnUnloaded(e);
        }

        private void OnTabServiceSelectedTabGroupChanged(object sender, TabGroupEventArgs e)
        {
            Update();
        }

        private void OnTabServiceTabAdded(object sender, TabItemEventArgs e)
        {
            UpdateTabGroups();
        }

        private void OnTabServiceTabRemoved(object sender, TabItemEventArgs e)
        {
            UpdateTabGroups();
        }

        protected override void OnViewModelPropertyChanged(PropertyChangedEventArgs e)
        {
            base.OnViewModelPropertyChanged(e);

            // SingleActiveContent reaches the view model through the two-way mapping, so a change
            // on either side ends here and swaps the tab control the service drives.
            if (e.HasPropertyChanged(nameof(SingleActiveContent)))
            {
                UpdateTabControl();
            }
        }

        private void UpdateTabControl()
        {
            // For example, SingleActiveContent = true gives the service singleItemTabControl, and
            // false gives tabControl; both are named in the XAML.
            _tabService?.SetTabControl(SingleActiveContent ? singleItemTabControl : tabControl);
        }

        private void UpdateTabGroups()
        {
            // The work is queued on the dispatcher and returns at once, so the add or remove event
            // handler is not blocked.
            Dispatcher.BeginInvoke(async () =>
            {
                // The 50 ms wait lets the items control update its generated headers for the added
                // or removed tab before they are walked.
                await Task.Delay(50);

                var viewModel = ViewModel as TabsHostViewModel;
                if (viewModel is null)
                {
                    return;
                }

                if (!viewModel.ShowTabGroups)
                {
                    return;
                }

                // The header containers are the children of the first Panel found inside the items
                // control; without one there is nothing to refresh.
                var panel = tabGroupsItemsControl.FindVisualDescendantByType<Panel>();
                if (panel is null)
                {
                    return;
                }

                foreach (var child in panel.Children)
                {
                    var contentPresenter = child as ContentPresenter;
                    if (contentPresenter is not null)
                    {
                        var childrenCount = VisualTreeHelper.GetChildrenCount(contentPresenter);
                        if (childrenCount > 0)
                        {
                            // Only the first visual child of each ContentPresenter is checked, so
                            // a TabGroupHeader nested any deeper is not refreshed.
                            var tabGroupHeader = VisualTreeHelper.GetChild(contentPresenter, 0) as TabGroupHeader;
                            if (tabGroupHeader is not null)
                            {
                                tabGroupHeader.Update();
                            }
                        }
                    }
                }
            });
        }

        private void Update()
        {
        }
        #endregion
    }
}
