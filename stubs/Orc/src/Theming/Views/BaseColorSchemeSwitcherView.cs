// Stand-in for Orc.Theming's base colour scheme switcher, written for this project: lists the schemes of the registered
// IBaseColorSchemeService and sets the one chosen (the theme page of the welcome wizard keeps no state of its own).
using System.Windows.Controls;
using Catel.IoC;

namespace Orc.Theming.Views
{
    public class BaseColorSchemeSwitcherView : ComboBox
    {
        public BaseColorSchemeSwitcherView()
        {
            var baseColorSchemeService = ServiceLocator.Default.ResolveType<IBaseColorSchemeService>();

            ItemsSource = baseColorSchemeService.GetAvailableBaseColorSchemes();
            SelectedItem = baseColorSchemeService.GetBaseColorScheme();
            SelectionChanged += (sender, e) => baseColorSchemeService.SetBaseColorScheme((string)SelectedItem);
        }
    }
}
