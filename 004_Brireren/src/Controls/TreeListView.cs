/*
 * A TreeView whose generated item containers are TreeListViewItem, and which carries a
 * GridViewColumnCollection for column-style rows.
 */
using System.Windows.Controls;
using System.Windows;

namespace Brireren.Controls
{
    public class TreeListView : TreeView
    {
        public TreeListView()
        {
            // Starts empty. It is a plain property, so replacing the collection raises no change
            // notification.
            Columns = new GridViewColumnCollection();
        }

        public GridViewColumnCollection Columns { get; set; }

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
