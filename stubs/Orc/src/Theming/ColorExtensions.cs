// Stand-in for Orc.Theming's colour helpers, written for this project; holds only the members the project calls.
using System.Windows.Media;

namespace Orc.Theming
{
    public static class ColorExtensions
    {
        public static Color RemoveAlpha(this Color color) => Color.FromRgb(color.R, color.G, color.B);

        /// <summary>
        /// Black on light colours, white on dark ones, by perceived brightness.
        /// </summary>
        public static Color FindContrast(this Color color)
        {
            var brightness = (color.R * 299 + color.G * 587 + color.B * 114) / 1000;
            return brightness >= 128 ? Colors.Black : Colors.White;
        }
    }
}
