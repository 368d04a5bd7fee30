/*
 * Removes a tab and, if that tab was selected, selects the neighbouring one. Returns false and
 * does nothing when the tab is not in the control.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Brireren
{
    public static class TabControlExtensions
    {
        public static bool RemoveAndUpdateSelection(this TabControl tabControl, object tabItem)
        {
            var itemIndex = tabControl.Items.IndexOf(tabItem);
            if (itemIndex == -1)
            {
                return false;
            }

            var isSelected = tabControl.SelectedItem == tabItem;

            tabControl.Items.RemoveAt(itemIndex);

            if (isSelected)
            {
                var nextIndex = itemIndex;
                // Takes the item that moved into the freed index. When the last tab was removed,
                // it uses the last remaining TabItem instead: removing the selected C from A, B, C
                // selects B. If the items are not TabItem objects, this gives null.
                var nextItem = nextIndex < tabControl.Items.Count ? tabControl.Items[nextIndex] : tabControl.Items.Cast<object>().LastOrDefault(x => x is TabItem);

                tabControl.SetCurrentValue(TabControl.SelectedItemProperty, nextItem);
            }

            return true;
        }
    }
}
