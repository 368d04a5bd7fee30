/*
 * Turns a colour or a solid brush into a contrasting colour. A Color input gives a Color, a brush
 * gives a new SolidColorBrush, and any other value gives UnsetValue.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Catel.MVVM.Converters;
using Orc.Theming;

namespace Brireren.Converters
{
    public class ColorToContrastColorValueConverter : ValueConverterBase
    {
        #region Methods
        protected override object Convert(object value, Type targetType, object parameter)
        {
            if (value is Color rgbValue)
            {
                // Only exactly transparent white (#00FFFFFF) matches; for it, the contrast is
                // taken against the theme background rather than against the colour itself.
                if (rgbValue == System.Windows.Media.Colors.Transparent)
                {
                    return ThemeManager.Current.GetThemeColor("Orc.Colors.Background").FindContrast();
                }

                return rgbValue.RemoveAlpha().FindContrast();
            }

            if (value is not SolidColorBrush brush)
            {
                return DependencyProperty.UnsetValue;
            }

            // Follows the same rules as the Color branch, with the result wrapped in a brush.
            rgbValue = brush.Color;
            if (rgbValue == System.Windows.Media.Colors.Transparent)
            {
                rgbValue = ThemeManager.Current.GetThemeColor("Orc.Colors.Background").FindContrast();
            }
            else
            {
                rgbValue = rgbValue.RemoveAlpha().FindContrast();
            }

            return new SolidColorBrush(rgbValue);
        }
        #endregion
    }
}
