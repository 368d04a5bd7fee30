// Stand-in for Catel's assembly icon helper (Catel.Reflection), written for this project; holds only the members the
// project calls. Reads the Windows icon of the file that starts the program through user32; other systems have no such
// icon and get null.
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace Catel.Reflection
{
    public static class AssemblyIconExtensions
    {
        private const int LargestIconSize = 256;

        /// <summary>
        /// The largest icon of the assembly's file (scaled to 256 pixels when the file holds only smaller ones), or null.
        /// </summary>
        public static BitmapSource ExtractLargestIcon(this System.Reflection.Assembly assembly)
        {
            Argument.IsNotNull(nameof(assembly), assembly);

            var location = assembly.GetAssemblyLocation();
            if (!OperatingSystem.IsWindows() || string.IsNullOrEmpty(location))
            {
                return null;
            }

            return ExtractLargestIcon(location);
        }

        // Apart, so that other systems never compile the WPF imaging calls.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static BitmapSource ExtractLargestIcon(string location)
        {
            var icons = new IntPtr[1];
            var iconIds = new int[1];
            if (PrivateExtractIcons(location, 0, LargestIconSize, LargestIconSize, icons, iconIds, 1, 0) < 1 || icons[0] == IntPtr.Zero)
            {
                return null;
            }

            try
            {
                var bitmapSource = Imaging.CreateBitmapSourceFromHIcon(icons[0], Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                bitmapSource.Freeze();
                return bitmapSource;
            }
            finally
            {
                DestroyIcon(icons[0]);
            }
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern uint PrivateExtractIcons(string fileName, int iconIndex, int width, int height, IntPtr[] icons, int[] iconIds, uint iconCount, uint flags);

        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr icon);
    }
}
