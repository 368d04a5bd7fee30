// Stand-in for ControlzEx.Theming's theme manager, written for this project; holds only the members the project calls.
using System;

namespace ControlzEx.Theming
{
    public class ThemeChangedEventArgs : EventArgs
    {
    }

    public class ThemeManager
    {
        private static readonly Lazy<ThemeManager> CurrentInstance = new Lazy<ThemeManager>(() => new ThemeManager());

        public static ThemeManager Current => CurrentInstance.Value;

        public event EventHandler<ThemeChangedEventArgs> ThemeChanged;

        public void OnThemeChanged()
        {
            ThemeChanged?.Invoke(this, new ThemeChangedEventArgs());
        }
    }
}
