// Stand-in for Catel's VisibilityConverterBase and CollapsingVisibilityConverterBase (Catel.MVVM.Converters), written for this
// project; holds only the members the project calls. IsVisible decides; a "not visible" value uses the given visibility.
using System;
using System.Windows;

namespace Catel.MVVM.Converters
{
    public abstract class VisibilityConverterBase : ValueConverterBase
    {
        protected VisibilityConverterBase(Visibility notVisibleVisibility)
        {
            NotVisibleVisibility = notVisibleVisibility;
        }

        protected Visibility NotVisibleVisibility { get; }

        protected abstract bool IsVisible(object value, Type targetType, object parameter);

        protected override object Convert(object value, Type targetType, object parameter)
            => IsVisible(value, targetType, parameter) ? Visibility.Visible : NotVisibleVisibility;
    }
}
