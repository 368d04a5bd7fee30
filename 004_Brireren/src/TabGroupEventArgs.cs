/*
 * Carries the tab group a tab service event is about; null when no group is selected.
 */
namespace Brireren
{
    using System;

    public class TabGroupEventArgs : EventArgs
    {
        public TabGroupEventArgs(ITabGroup tabGroup)
        {
            TabGroup = tabGroup;
        }

        public ITabGroup TabGroup { get; }
    }
}
