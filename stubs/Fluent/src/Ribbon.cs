// Stand-in for Fluent.Ribbon's ribbon, written for this project; holds only the members the project calls.
// A plain WPF control: a toggle button at the left opens and closes the menu (a Backstage, through its IsOpen), the tool bar
// items sit in a panel at the right, and the ribbon's content fills the space between; an open menu is shown over the content.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Fluent
{
    public class Ribbon : ContentControl
    {
        /// <summary>
        /// The stub's template never reads IsMinimized, so setting it changes nothing on screen,
        /// unlike Fluent.Ribbon, which hides the tab contents while the ribbon is minimized.
        /// </summary>
        public static readonly DependencyProperty IsMinimizedProperty = DependencyProperty.Register(nameof(IsMinimized), typeof(bool), typeof(Ribbon), new PropertyMetadata(false));

        public static readonly DependencyProperty MenuProperty = DependencyProperty.Register(nameof(Menu), typeof(UIElement), typeof(Ribbon), new PropertyMetadata(null));

        public Ribbon()
        {
            var menuIsOpen = new Binding(nameof(Menu) + "." + nameof(Backstage.IsOpen)) { RelativeSource = RelativeSource.TemplatedParent, Mode = BindingMode.TwoWay };

            var menuButton = new FrameworkElementFactory(typeof(ToggleButton));
            menuButton.SetValue(ContentProperty, "\u2630");
            menuButton.SetValue(DockPanel.DockProperty, Dock.Left);
            menuButton.SetBinding(ToggleButton.IsCheckedProperty, menuIsOpen);

            var toolBarPanel = new FrameworkElementFactory(typeof(StackPanel));
            toolBarPanel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            var toolBar = new FrameworkElementFactory(typeof(ItemsControl));
            toolBar.SetValue(DockPanel.DockProperty, Dock.Right);
            toolBar.SetValue(ItemsControl.ItemsPanelProperty, new ItemsPanelTemplate(toolBarPanel));
            toolBar.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(ToolBarItems)) { RelativeSource = RelativeSource.TemplatedParent });

            var menu = new FrameworkElementFactory(typeof(ContentPresenter));
            menu.SetValue(ContentPresenter.ContentProperty, new TemplateBindingExtension(MenuProperty));
            var menuPanel = new FrameworkElementFactory(typeof(Border));
            menuPanel.SetResourceReference(Border.BackgroundProperty, SystemColors.WindowBrushKey);
            menuPanel.SetBinding(VisibilityProperty, new Binding(menuIsOpen.Path.Path) { RelativeSource = RelativeSource.TemplatedParent, Converter = new BooleanToVisibilityConverter(), FallbackValue = Visibility.Collapsed });
            menuPanel.AppendChild(menu);

            var contentArea = new FrameworkElementFactory(typeof(Grid));
            contentArea.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));
            contentArea.AppendChild(menuPanel);

            var root = new FrameworkElementFactory(typeof(DockPanel));
            root.AppendChild(menuButton);
            root.AppendChild(toolBar);
            root.AppendChild(contentArea);
            Template = new ControlTemplate(typeof(Ribbon)) { VisualTree = root };
        }

        public bool IsMinimized
        {
            get => (bool)GetValue(IsMinimizedProperty);
            set => SetValue(IsMinimizedProperty, value);
        }

        public UIElement Menu
        {
            get => (UIElement)GetValue(MenuProperty);
            set => SetValue(MenuProperty, value);
        }

        public ObservableCollection<UIElement> ToolBarItems { get; } = new ObservableCollection<UIElement>();
    }
}
