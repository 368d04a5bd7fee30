/*
 * Colors an element with the theme accent brush when an update is available, and with no brush
 * otherwise.
 */
namespace ProductSuiteManager.Converters
{
    using System;
    using System.Windows.Media;
    using Catel.MVVM.Converters;
    using Orc.Theming;

    public class UpdateAvailableToBrushConverter : ValueConverterBase<bool>
    {
        private static readonly Brush DefaultBrush;
        private static readonly Brush AccentColorBrush;

        static UpdateAvailableToBrushConverter()
        {
            DefaultBrush = null;
            // Read once, when the type is first used, so every conversion returns the accent brush
            // that was current at that moment.
            AccentColorBrush = ThemeManager.Current.GetAccentColorBrush();
        }

        protected override object Convert(bool value, Type targetType, object parameter)
        {
            if (!value)
            {
                return DefaultBrush;
            }

            return AccentColorBrush;
        }
    }
}
