/*
 * Carries the tab a tab service event is about; null when no tab is selected.
 */
namespace Brireren
{
    using System;

    public class TabItemEventArgs : EventArgs
    {
        public TabItemEventArgs(ITabItem tabItem)
        {
            TabItem = tabItem;
        }

        public ITabItem TabItem { get; }
    }
}
