// Stand-in for Catel's ValueConverterBase (Catel.MVVM.Converters), written for this project; holds only the members the project calls.
// Converts values of the given type; any other value is passed through unchanged. Converting back is not supported.
using System;
using System.Globalization;
using System.Windows.Data;

namespace Catel.MVVM.Converters
{
    public abstract class ValueConverterBase<TConvert> : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => value is TConvert typed ? Convert(typed, targetType, parameter) : value;

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException();

        protected abstract object Convert(TConvert value, Type targetType, object parameter);
    }
}
