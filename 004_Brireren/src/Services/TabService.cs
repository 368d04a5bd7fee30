/*
 * Keeps a WPF TabControl's items arranged in contiguous runs per tab group and reports which tab
 * and group are selected. SetTabControl must run first: it hooks the control's SelectionChanged
 * and completes the task returned by EnsureTabInitializedAsync, and until then most other members
 * either return quietly or throw. Insert places each new tab inside the index range that
 * FindIndexRangeForTabGroup computes for the tab's group, using the order from
 * GetOrderedTabGroups. Selection changes flow from the control into SelectedTab and
 * SelectedTabGroup. Their notices go through RaiseSelectedTabChanged and
 * RaiseSelectedTabGroupChanged, which drop repeats and hold notices back while a SuspendSelect
 * token is open.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Catel;
using Catel.Logging;
using Catel.Windows.Threading;

namespace Brireren.Services
{
    public class TabService : ISafeTabService, ISuspendSelectTabService, ITabService
    {
        #region Fields
        /// <summary>
        /// Registered groups in the order they were added; Add(ITabGroup) keeps their names unique,
        /// ignoring case. The default group is kept separately.
        /// </summary>
        private readonly List<ITabGroup> _tabGroups = new List<ITabGroup>();
        /// <summary>
        /// Catch-all group with a null name. TabGroups appends it last, so callers always see at
        /// least one group.
        /// </summary>
        private readonly ITabGroup _defaultTabGroup = new TabGroup { Name = null, Order = 9999, Tag = null, Title = null, Color = Colors.Transparent };
        /// <summary>
        /// Completed by the first SetTabControl call; on later calls TrySetResult finds it already
        /// completed and does nothing.
        /// </summary>
        private readonly TaskCompletionSource _initializationTcs = new TaskCompletionSource();

        private TabControl _tabControl;

        private ITabItem _selectedTab;
        private ITabGroup _selectedTabGroup;
        /// <summary>
        /// True while a SuspendSelect token is alive. The selected fields still update, but no
        /// notices are raised.
        /// </summary>
        private bool _suspendingSelect;
        /// <summary>
        /// Last values actually sent to subscribers. A notice fires only when the new value differs
        /// from the last one reported, not merely from the previous field value.
        /// </summary>
        private ITabItem _lastNotifiedSelectedTab;
        private ITabGroup _lastNotifiedSelectedTabGroup;
        private static readonly ILog Log = LogManager.GetLogger(typeof(TabService));

        #endregion

        #region Properties
        public IEnumerable<ITabItem> Tabs
        {
            get
            {
                if (_tabControl is null)
                {
                    return new List<ITabItem>();
                }
                // Returns a snapshot list of the control's items that are ITabItem. Other items
                // are skipped, and later changes to the control are not reflected in the list.
                return _tabControl.Items.Cast<object>().Where(tab => tab is ITabItem).Select(tab => (ITabItem) tab).ToList();
            }
        }

        public IEnumerable<ITabGroup> TabGroups
        {
            get
            {
                // Works on a copy so that appending the default group does not modify _tabGroups;
                // the default group always comes last.
                var tabGroups = _tabGroups.ToList();
                tabGroups.Add(_defaultTabGroup);

                return tabGroups;
            }
        }

        public ITabItem SelectedTab
        {
            get
            {
                return _selectedTab;
            }

            private set
            {
                if (ReferenceEquals(_selectedTab, value))
                {
                    return;
                }

                _selectedTab = value;

                // Raising goes through RaiseSelectedTabChanged, which can still suppress the
                // notice while suspended or when the value equals the last one sent.
                RaiseSelectedTabChanged(value);
            }
        }

        public ITabGroup SelectedTabGroup
        {
            get
            {
                return _selectedTabGroup;
            }

            private set
            {
                if (ReferenceEquals(_selectedTabGroup, value))
                {
                    return;
                }

                _selectedTabGroup = value;

                RaiseSelectedTabGroupChanged(value);
            }
        }
        #endregion

        #region Events
        public event EventHandler<TabItemEventArgs> SelectedTabChanged;
        public event EventHandler<TabGroupEventArgs> SelectedTabGroupChanged;
        public event EventHandler<TabItemEventArgs> TabAdded;
        public event EventHandler<TabItemEventArgs> TabRemoved;
        public event EventHandler<TabGroupEventArgs> TabGroupAdded;
        #endregion

        #region Methods
        public void SetTabControl(TabControl tabControl)
        {
            Argument.IsNotNull(nameof(tabControl), tabControl);

            // Passing the current control again does nothing, so the handler is never attached
            // twice.
            if (ReferenceEquals(_tabControl, tabControl))
            {
                return;
            }

            if (_tabControl is not null)
            {
                // Detaches from the previous control so its selection changes no longer drive this
                // service.
                _tabControl.SelectionChanged -= OnTabControlSelectionChanged;
            }

            _tabControl = tabControl;
            _tabControl.SelectionChanged += OnTabControlSelectionChanged;

            _initializationTcs.TrySetResult();
        }

        public bool IsVisible(ITabItem tabItem)
        {
            Argument.IsNotNull(nameof(tabItem), tabItem);

            // If tab control is not set, no tabs can ever be visible
            if (_tabControl is null)
            {
                return false;
            }

            // A tab is visible only when that exact instance is among the control's items; an
            // equal but different object does not count.
            var isVisible = _tabControl.Items.Cast<object>().Where(item => ReferenceEquals(tabItem, item)).Any(item => true);
            return isVisible;
        }

        public bool IsActive(ITabItem tabItem)
        {
            Argument.IsNotNull(nameof(tabItem), tabItem);

            // If tab control is not set, no tabs can ever be visible
            if (_tabControl is null)
            {
                return false;
            }

            var selectedTab = SelectedTab;
            var result = ReferenceEquals(selectedTab, tabItem);
            return result;
        }

        public bool IsActive(ITabGroup tabGroup)
        {
            Argument.IsNotNull(nameof(tabGroup), tabGroup);

            // If tab control is not set, no tabs can ever be visible
            if (_tabControl is null)
            {
                return false;
            }

            var selectedTab = SelectedTab;
            if (selectedTab is null)
            {
                return false;
            }

            // Matches by group name, ignoring case: a selected tab with group name main makes the
            // group named Main active. When both names are null, string.Equals returns true, so an
            // ungrouped selected tab makes the default group active.
            var result = string.Equals(selectedTab.TabGroupName, tabGroup.Name, StringComparison.OrdinalIgnoreCase);
            return result;
        }

        public void Add(ITabGroup tabGroup)
        {
            Argument.IsNotNull(nameof(tabGroup), tabGroup);

            if (_tabControl is null)
            {
                throw Log.ErrorAndCreateException<InvalidOperationException>("Tab control is not yet initialized");
            }

            Log.Debug($"Adding tab group '{tabGroup}'");

            // A duplicate name, ignoring case, is dropped silently and TabGroupAdded is not
            // raised.
            var anyExistingGroup = _tabGroups.Any(x => x.Name.EqualsIgnoreCase(tabGroup.Name));
            if (anyExistingGroup)
            {
                Log.Debug("Tab group already exists, ignoring call");
                return;
            }

            _tabGroups.Add(tabGroup);

            TabGroupAdded?.Invoke(this, new TabGroupEventArgs(tabGroup));
        }

        public void Add(ITabItem tabItem)
        {
            Argument.IsNotNull(nameof(tabItem), tabItem);

            if (_tabControl is null)
            {
                throw Log.ErrorAndCreateException<InvalidOperationException>("Tab control is not yet initialized");
            }

            // Passing the item count asks for the end. When groups exist, Insert clamps this to
            // the end of the range of the tab's own group.
            Insert(_tabControl.Items.Count, tabItem);
        }

        public void Insert(int index, ITabItem tabItem)
        {
            Argument.IsNotNull(nameof(tabItem), tabItem);

            if (_tabControl is null)
            {
                // Unlike Add, a missing control makes this method return silently instead of
                // throwing.
                return;
            }

            var isVisible = IsVisible(tabItem);
            if (isVisible)
            {
                // If the tab is already present, it is not inserted again and TabAdded is not
                // raised, so the Closed handler is never attached twice.
                return;
            }

            var tabGroups = TabGroups.ToList();
            // More than one entry means at least one registered group besides the default one;
            // otherwise the index is used as given.
            if (tabGroups.Count > 1)
            {
                var group = tabGroups.FirstOrDefault(x => x.Name.EqualsIgnoreCase(tabItem.TabGroupName));

                // Range of the tab's group. If no registered group matches, the lookup uses the
                // empty key and returns the range of the ungrouped tabs at the end of the list.
                var range = FindIndexRangeForTabGroup(group);

                var originalIndex = range.End;
                if (index != -1)
                {
                    // The caller's index is taken relative to the start of the group and then
                    // clamped into the group's range. With items A1, A2, B1, a new B tab gets
                    // range 2..3: index 0 becomes 2, index 5 becomes 7 and is clamped to 3, and -1
                    // means the end, 3.
                    originalIndex = range.Start + index;
                }

                if (originalIndex < range.Start)
                {
                    originalIndex = range.Start;
                }

                // An End of -1 marks an unset range, so no upper clamp is applied in that case.
                if (originalIndex > range.End && range.End != -1)
                {
                    originalIndex = range.End;
                }

                if (originalIndex != -1)
                {
                    Log.Debug($"Updating index of tab '{tabItem}' from '{index}' to '{originalIndex}' to make sure it's added to the right tab group");
                    index = originalIndex;
                }
            }

            // Subscribes before inserting so that a tab closed later is removed through
            // OnTabItemClosed.
            tabItem.Closed += OnTabItemClosed;
            _tabControl.Items.Insert(index, tabItem);
            // Raised before the selection below, so the tab's scope is set up before its selection is reported.
            TabAdded?.Invoke(this, new TabItemEventArgs(tabItem));

            // A tab added while nothing is selected becomes the selected tab. That selection in
            // turn raises the selection notices through OnTabControlSelectionChanged.
            if (_tabControl.SelectedItem is null)
            {
                Activate(tabItem);
            }
        }

        public void Activate(ITabItem tabItem)
        {
            Argument.IsNotNull(nameof(tabItem), tabItem);

            if (_tabControl is null)
            {
                return;
            }

            var isVisible = IsVisible(tabItem);
            if (!isVisible)
            {
                // Only tabs already in the control can be selected.
                throw Log.ErrorAndCreateException<InvalidOperationException>("Tab item is not visible, use the Show() method first");
            }

            // SetCurrentValue changes the selection without replacing any binding on SelectedItem.
            // The change comes back through SelectionChanged, which updates SelectedTab.
            _tabControl.SetCurrentValue(Selector.SelectedItemProperty, tabItem);
        }

        public void Remove(ITabItem tabItem)
        {
            Argument.IsNotNull(nameof(tabItem), tabItem);

            if (_tabControl is null)
            {
                return;
            }

            // Unsubscribes first so that a later Closed on this tab no longer triggers a removal.
            tabItem.Closed -= OnTabItemClosed;

            _tabControl.RemoveAndUpdateSelection(tabItem);

            TabRemoved?.Invoke(this, new TabItemEventArgs(tabItem));
        }

        public IDisposable SuspendSelect()
        {
            // DisposableToken runs the first action on creation and the second on Dispose, so
            // callers wrap a batch of selection changes in a using block.
            return new DisposableToken<TabService>(this,
                token => token.Instance._suspendingSelect = true,
                token =>
                {
                    token.Instance._suspendingSelect = false;

                    // After the flag clears, the current group and then the current tab are
                    // reported. Each fires only if it differs from the last value sent before
                    // suspension, so a selection that returned to its original value raises
                    // nothing.
                    RaiseSelectedTabGroupChanged(SelectedTabGroup);
                    RaiseSelectedTabChanged(SelectedTab);
                });
        }

        private void RaiseSelectedTabChanged(ITabItem value)
        {
            if (_suspendingSelect || ReferenceEquals(value, _lastNotifiedSelectedTab))
            {
                return;
            }

            _lastNotifiedSelectedTab = value;

            SelectedTabChanged?.Invoke(this, new TabItemEventArgs(value));
        }

        private void RaiseSelectedTabGroupChanged(ITabGroup value)
        {
            if (_suspendingSelect || ReferenceEquals(value, _lastNotifiedSelectedTabGroup))
            {
                return;
            }

            _lastNotifiedSelectedTabGroup = value;

            SelectedTabGroupChanged?.Invoke(this, new TabGroupEventArgs(value));
        }

        private void OnTabItemClosed(object sender, EventArgs e)
        {
            var tabItem = sender as ITabItem;
            if (tabItem is null)
            {
                return;
            }

            // Unhooks at once so that a repeated Closed cannot queue a second removal.
            tabItem.Closed -= OnTabItemClosed;

            // Local copy of the control for the dispatcher call. Without a control there is
            // nothing to remove from, and the removal is queued on the control's dispatcher rather
            // than run inside the Closed handler.
            TabControl tabControl = _tabControl;
            if (tabControl is null)
            {
                return;
            }

            // Make sure to use the dispatcher for the proper UI context
            tabControl.Dispatcher.BeginInvoke(() => Remove(tabItem));
        }

        private void OnTabControlSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selected item that is not an ITabItem becomes null, so SelectedTab becomes null.
            var selectedTab = _tabControl.SelectedItem as ITabItem;
            SelectedTab = selectedTab;
            // The tab is set before the group, so SelectedTabChanged is raised before
            // SelectedTabGroupChanged. Only registered groups are searched, so a tab with no
            // matching group gives a null group rather than the default group.
            SelectedTabGroup = selectedTab is not null 
                ? _tabGroups.FirstOrDefault(x => x.Name.EqualsIgnoreCase(selectedTab.TabGroupName)) 
                : null;
        }

        /// <summary>
        /// Computes the half-open range [Start, End) that tabs of the given group occupy, or would
        /// occupy, in the control. Every item must be an ITabItem, otherwise the cast throws; an
        /// unregistered group name counts as ungrouped. IndexRange is a class, so
        /// changing a range taken from the dictionary updates the stored entry.
        /// </summary>
        private IndexRange FindIndexRangeForTabGroup(ITabGroup tabGroup)
        {
            // First, create the dictionary with all empty ranges
            var dictionary = new Dictionary<string, IndexRange>(StringComparer.OrdinalIgnoreCase);

            for (var i = 0; i < _tabGroups.Count; i++)
            {
                // A null name maps to the empty key, which ungrouped tabs share.
                dictionary[_tabGroups[i].Name ?? string.Empty] = new IndexRange();
            }

            dictionary[string.Empty] = new IndexRange();

            // First pass: get the range for each tab group that exists
            for (var i = 0; i < _tabControl.Items.Count; i++)
            {
                var tabItem = (ITabItem) _tabControl.Items[i];
                var tabGroupName = tabItem.TabGroupName ?? string.Empty;

                var range = dictionary.TryGetValue(tabGroupName, out var groupRange) ? groupRange : dictionary[string.Empty];
                if (range.Start < 0)
                {
                    range.Start = i;
                }

                // Start keeps the first index seen and End moves one past the last, so a group
                // with items at 2 and 3 gets the range 2..4.
                range.End = i + 1;
            }

            // Get known tab groups in proper order
            var tabGroups = this.GetOrderedTabGroups();

            // Second pass: calculate the range for each tab group that does not exist
            for (var i = 0; i < tabGroups.Length; i++)
            {
                var currentTabGroup = tabGroups[i];

                var range = dictionary[currentTabGroup.Name ?? string.Empty];
                if (range.Start < 0)
                {
                    // A leading group with no tabs gets the empty range 0..0.
                    if (i == 0)
                    {
                        range.Start = 0;
                        range.End = 0;
                    }
                    else
                    {
                        var previousTabGroup = tabGroups[i - 1];
                        var previousRange = dictionary[previousTabGroup.Name ?? string.Empty];

                        // An empty group sits directly after the previous ordered group: if that
                        // group spans 0..2, this one becomes 2..2, so its first tab is inserted at
                        // index 2.
                        range.Start = previousRange.End;
                        range.End = previousRange.End;
                    }
                }
            }

            // Calculate the range for ungrouped tabs.
            // Note that ungrouped tabs can ALWAYS found at the end of the list
            var unknownRange = dictionary[string.Empty];
            // Starts at the item count and walks back over the trailing run of tabs whose group
            // name is blank. With items A1, x, y, where x and y are ungrouped, the range is 1..3.
            unknownRange.Start = unknownRange.End = _tabControl.Items.Count;
            for (var i = _tabControl.Items.Count - 1; i >= 0; i--)
            {
                var tabItem = (ITabItem) _tabControl.Items[i];
                if (!string.IsNullOrWhiteSpace(tabItem.TabGroupName))
                {
                    break;
                }

                // Found a match
                unknownRange.Start = i;
            }

            // We don't want to expand the complete end, leave the end at the default place

            return dictionary[tabGroup?.Name ?? string.Empty];
        }

        public Task EnsureTabInitializedAsync()
        {
            // Completes when SetTabControl first runs; await it before calling Add, which throws
            // until then.
            return _initializationTcs.Task;
        }

        /// <summary>
        /// Mutable pair in which -1 in both fields means the range is not yet computed.
        /// </summary>
        [DebuggerDisplay("{Start} => {End}")]
        private class IndexRange
        {
            public IndexRange()
            {
                Start = -1;
                End = -1;
            }

            public int Start { get; set; }

            public int End { get; set; }
        }
        #endregion
    }
}
