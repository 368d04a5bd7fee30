/*
 * Colours a tab or a tab group with its group colour at half alpha, passed through RemoveAlpha. A
 * tab item is first resolved to its group by a case-insensitive name match, and anything without a
 * group gives a transparent brush.
 */
using System;
using System.Linq;
using System.Windows.Media;
using Catel;
using Catel.IoC;
using Catel.MVVM.Converters;
using Brireren.Services;
using Orc.Theming;

namespace Brireren.Converters
{
    public class TabGroupToSolidColorBrushConverter : ValueConverterBase<object>
    {
        #region Fields
        private static ITabService TabService;
        #endregion

        #region Methods
        protected override object Convert(object value, Type targetType, object parameter)
        {
            if (value is ITabItem tabItem)
            {
                // The tab service is resolved on first use and kept in a static field that all
                // instances share.
                TabService ??= ServiceLocator.Default.ResolveType<ITabService>();

                value = TabService.TabGroups.FirstOrDefault(x => x.Name.EqualsIgnoreCase(tabItem.TabGroupName));
            }

            if (value is not ITabGroup tabGroup)
            {
                return Brushes.Transparent;
            }

            var color = tabGroup.Color;
            var transparentColor = System.Windows.Media.Color.FromArgb(128, color.R, color.G, color.B).RemoveAlpha();

            return new SolidColorBrush(transparentColor);
        }

        #endregion
    }
}
