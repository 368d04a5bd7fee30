/*
 * Tabs and tab groups of the tab control, the selected tab and group, and their events; see
 * TabService.
 */
namespace Brireren.Services
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Tabs and groups are registered through separate Add overloads and linked only by a tab's
    /// TabGroupName. Selection, additions and tab removals are each reported by their own event.
    /// </summary>
    public interface ITabService
    {
        IEnumerable<ITabItem> Tabs { get; }
        IEnumerable<ITabGroup> TabGroups { get; }
        ITabItem SelectedTab { get; }
        ITabGroup SelectedTabGroup { get; }

        event EventHandler<TabItemEventArgs> SelectedTabChanged;
        event EventHandler<TabGroupEventArgs> SelectedTabGroupChanged;
        event EventHandler<TabItemEventArgs> TabAdded;
        event EventHandler<TabItemEventArgs> TabRemoved;
        /// <summary>
        /// Groups have an added event but no removed event, and the interface offers no way to
        /// remove a group.
        /// </summary>
        event EventHandler<TabGroupEventArgs> TabGroupAdded;

        bool IsVisible(ITabItem tabItem);
        bool IsActive(ITabItem tabItem);
        bool IsActive(ITabGroup tabGroup);
        void Add(ITabGroup tabGroup);
        void Add(ITabItem tabItem);
        void Insert(int index, ITabItem tabItem);
        void Activate(ITabItem tabItem);
        void Remove(ITabItem tabItem);
    }
}
