// Stand-in for Fluent.Ribbon's drop-down button, written for this project; holds only the members the project calls.
// IsDropDownOpen opens and closes the menu item's submenu and follows it; ClosePopupOnMouseDown is kept for the callers (the stand-in's
// submenu closes the way WPF menus do, whatever it holds).
using System.Windows;

namespace Fluent
{
    public class DropDownButton : MenuItem
    {
        public static readonly DependencyProperty IsDropDownOpenProperty = DependencyProperty.Register(nameof(IsDropDownOpen), typeof(bool),
            typeof(DropDownButton), new PropertyMetadata(false, (sender, e) => ((DropDownButton)sender).SetCurrentValue(IsSubmenuOpenProperty, (bool)e.NewValue)));

        public static readonly DependencyProperty ClosePopupOnMouseDownProperty = DependencyProperty.Register(nameof(ClosePopupOnMouseDown), typeof(bool),
            typeof(DropDownButton), new PropertyMetadata(false));

        public bool IsDropDownOpen
        {
            get { return (bool)GetValue(IsDropDownOpenProperty); }
            set { SetValue(IsDropDownOpenProperty, value); }
        }

        public bool ClosePopupOnMouseDown
        {
            get { return (bool)GetValue(ClosePopupOnMouseDownProperty); }
            set { SetValue(ClosePopupOnMouseDownProperty, value); }
        }

        // Opening or closing the drop-down by hand shows in IsDropDownOpen, so setting it closes what the user opened.
        protected override void OnSubmenuOpened(RoutedEventArgs e)
        {
            base.OnSubmenuOpened(e);
            SetCurrentValue(IsDropDownOpenProperty, true);
        }

        protected override void OnSubmenuClosed(RoutedEventArgs e)
        {
            base.OnSubmenuClosed(e);
            SetCurrentValue(IsDropDownOpenProperty, false);
        }
    }
}
