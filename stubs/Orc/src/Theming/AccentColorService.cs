// Stand-in for Orc.Theming's accent colour service, written for this project; holds only the members the project calls.
using System.Windows.Media;

namespace Orc.Theming
{
    public class AccentColorService : IAccentColorService
    {
        private Color _accentColor = Color.FromRgb(0x41, 0xB1, 0xE1);

        public virtual Color GetAccentColor() => _accentColor;

        /// <summary>
        /// Returns true when the colour changed.
        /// </summary>
        public virtual bool SetAccentColor(Color color)
        {
            if (_accentColor == color)
            {
                return false;
            }

            _accentColor = color;
            ThemeManager.Current.RaiseThemeChanged();
            return true;
        }
    }
}
