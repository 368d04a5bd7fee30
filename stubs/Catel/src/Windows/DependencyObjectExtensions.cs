// Stand-in for Catel's tree helpers (Catel.Windows), written for this project; holds only the members the project calls.
using System.Windows;
using System.Windows.Media;

namespace Catel.Windows
{
    public static class DependencyObjectExtensions
    {
        /// <summary>
        /// Walks up the logical tree, or the visual tree where there is no logical parent, to the first ancestor of the type.
        /// </summary>
        public static T FindLogicalOrVisualAncestorByType<T>(this DependencyObject startElement)
            where T : DependencyObject
        {
            var current = startElement is null ? null : GetParent(startElement);
            while (current is not null)
            {
                if (current is T found)
                {
                    return found;
                }

                current = GetParent(current);
            }

            return null;
        }

        private static DependencyObject GetParent(DependencyObject element)
        {
            var parent = LogicalTreeHelper.GetParent(element);
            if (parent is null && (element is Visual || element is System.Windows.Media.Media3D.Visual3D))
            {
                parent = VisualTreeHelper.GetParent(element);
            }

            return parent;
        }
    }
}
