// Stand-in for Orc.FeatureToggles' manage window, written for this project: a plain window listing the toggles, each
// with its description and a three-state box for its value (unset: the default applies); OK keeps the changed values.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Catel.Windows;

namespace Orc.FeatureToggles.Views
{
    public class ManageFeatureTogglesWindow : DataWindow
    {
        public ManageFeatureTogglesWindow()
        {
            var toggle = new FrameworkElementFactory(typeof(CheckBox));
            toggle.SetValue(ToggleButton.IsThreeStateProperty, true);
            toggle.SetBinding(ToggleButton.IsCheckedProperty, new Binding("Value"));
            toggle.SetBinding(ContentControl.ContentProperty, new Binding("Name"));
            toggle.SetBinding(ToolTipProperty, new Binding("Description"));

            var toggles = new ItemsControl { Margin = new Thickness(6), ItemTemplate = new DataTemplate { VisualTree = toggle } };
            toggles.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Toggles"));

            Content = new ScrollViewer { Content = toggles, MaxHeight = 600 };
        }
    }
}
