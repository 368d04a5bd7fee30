/*
 * Helpers for reading a window's rendered size and for testing whether one element is an ancestor
 * of another in the WPF trees.
 */
using System.Windows;
using System.Windows.Media;

namespace Brireren
{
    internal static class ScreenHelper
    {
        public static Size GetWindowSize(this Window window)
        {
            // A null window falls back to the application's main window. The size is the rendered
            // ActualWidth and ActualHeight.
            window ??= System.Windows.Application.Current.MainWindow;
            return new Size(window.ActualWidth, window.ActualHeight);
        }

        /// <summary>
        /// Walks upward one parent at a time, using the visual tree for Visual elements and the
        /// logical tree otherwise, until it reaches null. Any ancestor counts, not only the direct
        /// parent, and an element is never its own parent.
        /// </summary>
        public static bool IsParentOf(this DependencyObject parent, DependencyObject child)
        {
            if (parent is null || child is null)
            {
                return false;
            }

            DependencyObject checkParent;

            do
            {
                if (child is Visual)
                {
                    // We're a visual type, so we can use the VisualTree to get our parent
                    checkParent = VisualTreeHelper.GetParent(child);
                }
                else
                {
                    // We're not a visual type, so fall back to LogicalTree
                    checkParent = LogicalTreeHelper.GetParent(child);
                }

                if (checkParent == parent)
                {
                    // We have found our parent
                    return true;
                }

                // Set the check of parent as child, so we can iterate our way upwards
                child = checkParent;
            } while (checkParent is not null);

            return false;
        }
    }
}
