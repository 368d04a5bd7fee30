/*
 * Attaches a right-click context menu to a closable tab header. On load it climbs from the
 * associated element to the owning tab control, finds the header whose tab container holds the
 * same data item, and hooks that header's right-button event. Each right-click builds entries from
 * Items, filtered by expert mode and placed by Order. Closing the menu removes them again, so the
 * next click starts fresh. The hook is removed on unload.
 */
namespace Brireren.Behaviors
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Markup;

    using Catel;
    using Catel.IoC;
    using Catel.MVVM.Views;
    using Catel.Windows;
    using Catel.Windows.Interactivity;

    using Brireren.Controls;
    using Brireren.Services;

    /// <summary>
    /// Lets XAML children of the behavior go straight into Items.
    /// </summary>
    [ContentProperty("Items")]
    public class TabContextMenu : BehaviorBase<FrameworkElement>
    {
        /// <summary>
        /// Registered with a null default; the constructor gives each instance its own list, so no
        /// list is shared by default.
        /// </summary>
        public static readonly DependencyProperty ItemsProperty = DependencyProperty.Register(
            nameof(Items), typeof(List<TabContextMenuItem>), typeof(TabContextMenu), new PropertyMetadata(null));
        /// <summary>
        /// Resolved once at construction, but the mode is read on every right-click, so a mode
        /// change applies to the next menu opened.
        /// </summary>
        private readonly IExpertModeService _expertModeService;
        /// <summary>
        /// The header found on load; it holds the right-button subscription until unload.
        /// </summary>
        private ClosableTabItem? _tab;

        public TabContextMenu()
        {
            _expertModeService = ServiceLocator.Default.ResolveType<IExpertModeService>();
            Items = new List<TabContextMenuItem>();
        }

        public List<TabContextMenuItem> Items
        {
            get => (List<TabContextMenuItem>)GetValue(ItemsProperty);
            set => SetValue(ItemsProperty, value);
        }

        protected override void OnAssociatedObjectLoaded()
        {
            base.OnAssociatedObjectLoaded();

            // Set when the climb passes the content presenter showing a data tab; the tab control
            // sits higher up, so this is known before the match below.
            Brireren.TabItem? representedTabItem = null;

            var parent = AssociatedObject.FindVisualAncestor(x =>
            {
                if (x is FrameworkElement frameworkElement)
                {
                    if (frameworkElement is ContentPresenter {Content: Brireren.TabItem tabItem})
                    {
                        representedTabItem = tabItem;
                    }

                    var possibleParents = frameworkElement.GetPossibleParents();
                    foreach (var possibleParent in possibleParents)
                    {
                        if (possibleParent is TabControl tabControl)
                        {
                            var tabPanel = tabControl.FindVisualDescendantByType<TabPanel>();
                            if (tabPanel is not null)
                            {
                                for (var i = 0; i < tabPanel.Children.Count; i++)
                                {
                                    if (tabPanel.Children[i] is TabItem tabItemControl)
                                    {
                                        // The WPF tab container is matched to the data tab by
                                        // reference, not by equality.
                                        if (ReferenceEquals(tabItemControl.DataContext, representedTabItem))
                                        {
                                            var childrenCount = VisualTreeHelper.GetChildrenCount(tabItemControl);
                                            if (childrenCount > 0)
                                            {
                                                // The header content is the first visual child of
                                                // the content presenter inside the container's first
                                                // child.
                                                var child = VisualTreeHelper.GetChild(tabItemControl, 0);
                                                var contentPresenter = child.FindVisualDescendantByType<ContentPresenter>();

                                                // If that child is not a ClosableTabItem, _tab stays
                                                // null and no menu is hooked.
                                                _tab = VisualTreeHelper.GetChild(contentPresenter!, 0) as ClosableTabItem;
                                                // Returning true ends the ancestor search at the
                                                // first matching tab.
                                                return true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                return false;
            });

            // If no header was found, the behavior does nothing.
            if (_tab is not null)
            {
                _tab.MouseRightButtonDown += OnTabMouseRightButtonDown;
            }
        }

        protected override void OnAssociatedObjectUnloaded()
        {
            if (_tab is not null)
            {
                // Unhooking and clearing on unload keeps a later reload from adding a second
                // handler.
                _tab.MouseRightButtonDown -= OnTabMouseRightButtonDown;
                _tab = null;
            }

            base.OnAssociatedObjectUnloaded();
        }

        private void OnTabMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_tab is null)
            {
                return;
            }

            // An existing menu on the header is reused; a new one is set with SetCurrentValue,
            // which keeps any binding on ContextMenu.
            var menu = _tab.ContextMenu;
            if (menu is null)
            {
                menu = new ContextMenu();
                _tab.SetCurrentValue(FrameworkElement.ContextMenuProperty, menu);
            }

            // Subscribed on each click and removed in the close handler, so one subscription is
            // live per open menu.
            menu.Closed += OnContextMenuClosed;

            var items = Items;
            if (items is not null)
            {
                foreach (var item in items)
                {
                    // Expert-only entries are skipped unless expert mode is on at the moment of
                    // the click.
                    if (!item.ShowInExpertModeOnly || _expertModeService.IsInExpertMode)
                    {
                        var menuItem = new MenuItem
                        {
                            Header = item.Header,
                            Command = item.Command,
                            Tag = item
                        };

                        // Insert before the first entry this behavior added with a higher Order,
                        // or append. Example: existing Orders 1 and 5, so a new Order 3 goes to
                        // index 1. Equal Orders keep their Items order because the test is strict.
                        // Untagged entries already on the menu are passed over.
                        var insertPosition = -1;

                        for (var i = 0; i < menu.Items.Count; i++)
                        {
                            if (menu.Items[i] is MenuItem {Tag: TabContextMenuItem menuItemTag} && menuItemTag.Order > item.Order)
                            {
                                insertPosition = i;
                                break;
                            }
                        }

                        object itemInstance = menuItem;

                        // A header of "-", compared case-insensitively, becomes a separator; it
                        // still carries the Tag so the close handler removes it.
                        if (item.Header.EqualsIgnoreCase("-"))
                        {
                            itemInstance = new Separator()
                            {
                                Tag = item
                            };
                        }

                        if (insertPosition < 0)
                        {
                            menu.Items.Add(itemInstance);
                        }
                        else
                        {
                            menu.Items.Insert(insertPosition, itemInstance);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes every menu entry tagged with one of this behavior's items and leaves entries
        /// placed by others, so the next right-click rebuilds them without duplicates.
        /// </summary>
        private void OnContextMenuClosed(object sender, RoutedEventArgs e)
        {
            var contextMenu = (ContextMenu) sender;
            // Unsubscribing here balances the subscription made on each right-click.
            contextMenu.Closed -= OnContextMenuClosed;

            var items = Items;
            if (items is not null)
            {
                foreach (var item in items)
                {
                    for (var i = 0; i < contextMenu.Items.Count; i++)
                    {
                        if (contextMenu.Items[i] is FrameworkElement element && ReferenceEquals(element.Tag, item))
                        {
                            // Decrementing i rechecks the index that the next entry has shifted
                            // into.
                            contextMenu.Items.RemoveAt(i--);
                        }
                    }
                }
            }
        }
    }
}
