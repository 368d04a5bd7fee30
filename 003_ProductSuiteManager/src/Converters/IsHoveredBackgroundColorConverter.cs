/*
 * Maps a hovered flag to a background brush: transparent when not hovered, a theme gray brush when
 * hovered.
 */
namespace ProductSuiteManager.Converters
{
    using System;
    using System.Windows;
    using System.Windows.Media;
    using Catel.MVVM.Converters;

    public class IsHoveredBackgroundColorConverter : ValueConverterBase<bool>
    {
        public IsHoveredBackgroundColorConverter()
        {
            NotHoveredBrush = Brushes.Transparent;
            // TryFindResource yields null when the key is missing, and HoveredBrush is then null.
            // Both brushes are settable properties and can be replaced from XAML.
            HoveredBrush = Application.Current.TryFindResource("Orc.Brushes.GrayBrush4") as Brush;
        }

        public Brush NotHoveredBrush { get; set; }
        public Brush HoveredBrush { get; set; }

        protected override object Convert(bool value, Type targetType, object parameter)
        {
            if (!value)
            {
                return NotHoveredBrush;
            }

            return HoveredBrush;
        }
    }
}
