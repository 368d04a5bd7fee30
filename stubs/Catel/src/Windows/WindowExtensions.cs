// Stand-in for Catel's window helpers (Catel.Windows), written for this project; holds only the members the project calls.
using System;
using System.Windows;
using System.Windows.Interop;

namespace Catel.Windows
{
    public static class WindowExtensions
    {
        public static IntPtr GetWindowHandle(this Window window)
        {
            Argument.IsNotNull(() => window);

            return new WindowInteropHelper(window).Handle;
        }

        /// <summary>
        /// Puts the window on top of the other windows (through user32 where there is a window handle).
        /// </summary>
        public static void BringWindowToTop(this Window window)
        {
            Argument.IsNotNull(() => window);

            if (window.WindowState == WindowState.Minimized)
            {
                window.WindowState = WindowState.Normal;
            }

            var handle = window.GetWindowHandle();
            if (OperatingSystem.IsWindows() && handle != IntPtr.Zero)
            {
                BringWindowToTop(handle);
            }
        }

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool BringWindowToTop(IntPtr windowHandle);
    }
}
