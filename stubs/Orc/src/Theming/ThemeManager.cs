// Stand-in for Orc.Theming's theme manager, written for this project; holds only the members the project calls.
// Theme colours and brushes come from the application's resources when they define the key, else
// from a plain light palette built on the accent colour.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Catel.IoC;

namespace Orc.Theming
{
    public enum ThemeColorStyle
    {
        AccentColor,
        AccentColor1,
        AccentColor2,
        AccentColor3,
        AccentColor4,
        AccentColor5
    }

    public class ThemeManager
    {
        private static readonly Lazy<ThemeManager> CurrentInstance = new Lazy<ThemeManager>(() => new ThemeManager());

        private static readonly Dictionary<string, Color> DefaultColors = new Dictionary<string, Color>
        {
            ["Orc.Colors.Background"] = Colors.White,
            ["Orc.Brushes.Black"] = Colors.Black,
            ["Gray1"] = Color.FromRgb(0x33, 0x33, 0x33)
        };

        public static ThemeManager Current => CurrentInstance.Value;

        public event EventHandler<EventArgs> ThemeChanged;

        public Color GetAccentColor()
        {
            return ServiceLocator.Default.ResolveType<IAccentColorService>().GetAccentColor();
        }

        public SolidColorBrush GetAccentColorBrush() => new SolidColorBrush(GetAccentColor());

        public Color GetThemeColor(ThemeColorStyle style)
        {
            // Each further accent style is lighter: the accent colour with less opacity.
            var accentColor = GetAccentColor();
            var alpha = style == ThemeColorStyle.AccentColor ? 255 : 255 - 40 * (int)style;
            return Color.FromArgb((byte)alpha, accentColor.R, accentColor.G, accentColor.B);
        }

        public SolidColorBrush GetThemeColorBrush(ThemeColorStyle style) => new SolidColorBrush(GetThemeColor(style));

        public Color GetThemeColor(string resourceName)
        {
            var resource = Application.Current?.TryFindResource(resourceName);
            switch (resource)
            {
                case Color color:
                    return color;

                case SolidColorBrush brush:
                    return brush.Color;
            }

            return DefaultColors.TryGetValue(resourceName, out var defaultColor) ? defaultColor : Colors.Black;
        }

        public SolidColorBrush GetThemeColorBrush(string resourceName)
        {
            if (Application.Current?.TryFindResource(resourceName) is SolidColorBrush brush)
            {
                return brush;
            }

            return new SolidColorBrush(GetThemeColor(resourceName));
        }

        internal void RaiseThemeChanged()
        {
            ThemeChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
