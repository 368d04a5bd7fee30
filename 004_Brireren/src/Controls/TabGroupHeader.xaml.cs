/*
 * Sizes a tab group header to the combined width of the tabs in a TabControl's panel whose view
 * models name the same group. The TabPanel is looked up once when TabControl is set and then
 * reused. Update runs when TabControl or TabGroup changes, and once more through the dispatcher
 * after the control loads. It does nothing until the control is loaded and the control, panel and
 * group are all present. The result is written as the header's Width, and the separator is shown
 * only for named groups.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Catel;
using Catel.Logging;
using Catel.Windows;
using Catel.Windows.Threading;

namespace Brireren.Controls
{
    public partial class TabGroupHeader : UserControl
    {
        #region Constants
        /// <summary>
        /// Subtracted from the summed width when the group contains the panel's first tab.
        /// </summary>
        private const double DefaultTabItemMargin = 4;
        #endregion

        #region Fields
        /// <summary>
        /// Found in the TabControl's visual tree and refreshed only when TabControl changes; Update
        /// does nothing while this is null.
        /// </summary>
        private TabPanel _tabPanel;
        #endregion

        #region Constructors
        public TabGroupHeader()
        {
            InitializeComponent();

            // Bindings inside layoutRoot resolve against this control rather than any inherited
            // DataContext.
            layoutRoot.DataContext = this;
            Loaded += OnLoaded;
        }
        #endregion

        #region Properties
        public static readonly DependencyProperty TabControlProperty = DependencyProperty.Register(nameof(TabControl), typeof(TabControl), typeof(TabGroupHeader),
            new PropertyMetadata(null, (sender, e) => ((TabGroupHeader)sender).OnTabControlChanged()));

        public TabControl TabControl
        {
            get { return (TabControl)GetValue(TabControlProperty); }
            set { SetValue(TabControlProperty, value); }
        }

        public static readonly DependencyProperty TabGroupProperty = DependencyProperty.Register(nameof(TabGroup), typeof(object), typeof(TabGroupHeader),
            new PropertyMetadata(null, (sender, e) => ((TabGroupHeader)sender).OnTabGroupChanged()));

        public object TabGroup
        {
            get { return GetValue(TabGroupProperty); }
            set { SetValue(TabGroupProperty, value); }
        }

        #endregion

        #region Methods

        private void OnTabControlChanged()
        {
            _tabPanel = TabControl?.FindVisualDescendantByType<TabPanel>();

            Update();
        }

        private void OnTabGroupChanged()
        {
            Update();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Queued rather than called directly, because changes to TabControl or TabGroup that
            // arrive before IsLoaded is true are ignored by Update.
            Dispatcher.BeginInvoke(() =>
            {
                // Ensure we are actually up to date
                Update();
            });
        }

        public void Update()
        {
            if (!IsLoaded)
            {
                // Ignore
                return;
            }

            var tabControl = TabControl;
            if (tabControl is null)
            {
                // Ignore
                return;
            }

            if (_tabPanel is null)
            {
                // Ignore
                return;
            }

            if (TabGroup is not ITabGroup tabGroup)
            {
                // Ignore
                return;
            }

            var width = 0d;
            var first = false;

            var tabCount = 0;
            // Example: grouped tabs at indexes 0 and 1, 100 and 80 wide, give 180 - 4 = 176; the
            // same tabs at indexes 2 and 3 give 180 + 1 = 181.
            for (var i = 0; i < _tabPanel.Children.Count; i++)
            {
                // The cast requires every panel child to be a TabItem; any other child throws.
                var tabItem = (System.Windows.Controls.TabItem)_tabPanel.Children[i];

                if (tabItem.DataContext is not ITabItem tabItemViewModel)
                {
                    // Ignore
                    continue;
                }

                if (!tabItemViewModel.TabGroupName.EqualsIgnoreCase(tabGroup.Name))
                {
                    // Not part of this group
                    continue;
                }

                // Set only when the group owns the panel's first tab, which selects the margin
                // rule below.
                if (i == 0)
                {
                    first = true;
                }

                width += tabItem.ActualWidth;
                tabCount++;
            }

            if (first)
            {
                width = width - DefaultTabItemMargin;
            }
            else
            {
                // Adds one unit for each gap between the group's tabs.
                width = width + ((tabCount - 1) * 1);
            }

            // A group with no matching tabs reaches this point as 0 + (0 - 1) = -1, which is
            // clamped to 0.
            if (width < 0)
            {
                width = 0;
            }

            separatorRectangle.SetCurrentValue(VisibilityProperty, string.IsNullOrEmpty(tabGroup.Name) ? Visibility.Collapsed : Visibility.Visible);
            // SetCurrentValue changes the value without replacing a binding set on Width.
            SetCurrentValue(WidthProperty, width);
        }
        #endregion
    }
}
