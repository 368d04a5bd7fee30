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
    }
}
