/*
 * A tree item that generates TreeListViewItem children and reports its nesting depth, with root
 * items at depth 0.
 */
using System.Windows.Controls;
using System.Windows;

namespace Brireren.Controls
{
    public class TreeListViewItem : TreeViewItem
    {
        /// <summary>
        /// -1 means the level has not been computed yet. The value is cached after the first read
        /// and is not recalculated if the item moves to another parent.
        /// </summary>
        private int _level = -1;

        public int Level
        {
            get
            {
                if (_level == -1)
                {
                    var parent = ItemsControlFromItemContainer(this) as TreeListViewItem;
                    // An item owned directly by the tree gets 0; a grandchild recurses through its
                    // parents and gets 2.
                    _level = (parent is not null) ?  parent.Level + 1 : 0;
                }
                return _level;
            }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new TreeListViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is TreeListViewItem;
        }
    }
}
