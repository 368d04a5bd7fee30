// Stand-in for Catel's view property subscription helper (Catel.MVVM.Views), written for this project; holds only the
// members the project calls. The stand-in user control reads [ViewToViewModel] properties itself, so announcing the
// view type only checks that it is a view.
using System;
using System.Windows;

namespace Catel.MVVM.Views
{
    public static class ViewTypeExtensions
    {
        public static void AutoDetectViewPropertiesToSubscribe(this Type viewType)
        {
            Argument.IsOfType(nameof(viewType), viewType, typeof(Type));
            if (!typeof(FrameworkElement).IsAssignableFrom(viewType))
            {
                throw new ArgumentException($"Type '{viewType.Name}' is not a view", nameof(viewType));
            }
        }
    }
}
