// Stand-in for Orchestra's tree helpers, written for this project; holds only the members the project calls.
using System.Windows;

namespace Orchestra
{
    public static class DependencyObjectExtensions
    {
        /// <summary>
        /// The window that hosts the element, or null.
        /// </summary>
        public static Window GetParentWindow(this DependencyObject dependencyObject)
        {
            return dependencyObject is null ? null : Window.GetWindow(dependencyObject);
        }
    }
}
