// Stand-in for Catel's ValueConverterBase family (Catel.MVVM.Converters), written for this project; holds only the members the
// project calls. The typed bases hand the value over as the given type (default when it is not of that type).
using System;
using System.Globalization;
using System.Windows.Data;

namespace Catel.MVVM.Converters
{
    public abstract class ValueConverterBase<TConvert, TConvertBack> : IValueConverter
    {
        protected CultureInfo CurrentCulture { get; private set; } = CultureInfo.CurrentUICulture;

        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            CurrentCulture = culture ?? CultureInfo.CurrentUICulture;
            return Convert(value is TConvert typed ? typed : default, targetType, parameter);
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            CurrentCulture = culture ?? CultureInfo.CurrentUICulture;
            return ConvertBack(value is TConvertBack typed ? typed : default, targetType, parameter);
        }

        protected abstract object Convert(TConvert value, Type targetType, object parameter);

        protected virtual object ConvertBack(TConvertBack value, Type targetType, object parameter)
            => throw new NotSupportedException($"{GetType().Name} does not convert back");
    }

    public abstract class ValueConverterBase<TConvert> : ValueConverterBase<TConvert, object>
    {
    }

    public abstract class ValueConverterBase : ValueConverterBase<object, object>
    {
    }
}
