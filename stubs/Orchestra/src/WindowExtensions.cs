// Stand-in for Orchestra's window helpers, written for this project; holds only the members the project calls.
// Window sizes are kept in the local configuration under "Orchestra.WindowSize.<window type>" as "width|height|maximized".
using System;
using System.Globalization;
using System.Windows;
using Catel;
using Catel.Configuration;
using Catel.IoC;

namespace Orchestra
{
    public static class WindowExtensions
    {
        /// <summary>
        /// Limits the height to the work area of the screen.
        /// </summary>
        public static void SetMaximumHeight(this Window window)
        {
            Argument.IsNotNull(() => window);

            window.SetCurrentValue(FrameworkElement.MaxHeightProperty, SystemParameters.WorkArea.Height);
        }

        /// <summary>
        /// Limits width and height to the work area of the screen, so a maximized window leaves the taskbar free.
        /// </summary>
        public static void SetMaximumWidthAndHeight(this Window window)
        {
            Argument.IsNotNull(() => window);

            window.SetCurrentValue(FrameworkElement.MaxWidthProperty, SystemParameters.WorkArea.Width);
            window.SetCurrentValue(FrameworkElement.MaxHeightProperty, SystemParameters.WorkArea.Height);
        }

        public static void SaveWindowSize(this Window window)
        {
            Argument.IsNotNull(() => window);

            var isMaximized = window.WindowState == WindowState.Maximized;
            var bounds = isMaximized ? window.RestoreBounds : new Rect(window.Left, window.Top, window.ActualWidth, window.ActualHeight);
            if (bounds.IsEmpty || bounds.Width <= 0 || bounds.Height <= 0)
            {
                return;
            }

            var value = string.Format(CultureInfo.InvariantCulture, "{0}|{1}|{2}", bounds.Width, bounds.Height, isMaximized);
            GetConfigurationService().SetLocalValue(GetKey(window), value);
        }

        internal static void LoadWindowSize(this Window window)
        {
            var value = GetConfigurationService().GetLocalValue(GetKey(window), string.Empty);
            var parts = value.Split('|');
            if (parts.Length != 3
                || !double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var width)
                || !double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var height)
                || !bool.TryParse(parts[2], out var isMaximized))
            {
                return;
            }

            window.SetCurrentValue(FrameworkElement.WidthProperty, width);
            window.SetCurrentValue(FrameworkElement.HeightProperty, height);
            if (isMaximized)
            {
                window.SetCurrentValue(Window.WindowStateProperty, WindowState.Maximized);
            }
        }

        private static IConfigurationService GetConfigurationService() => ServiceLocator.Default.ResolveType<IConfigurationService>();

        private static string GetKey(Window window) => "Orchestra.WindowSize." + window.GetType().FullName;
    }
}
