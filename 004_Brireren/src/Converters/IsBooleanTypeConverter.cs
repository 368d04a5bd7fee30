/*
 * Tells whether a type is bool or Nullable<bool>; null gives false.
 */
using System;
using System.Linq;
using Catel.MVVM.Converters;
using Catel.Reflection;

namespace Brireren.Converters
{
    public class IsBooleanTypeConverter : ValueConverterBase<Type>
    {
        #region Methods
        protected override object Convert(Type? value, Type targetType, object parameter)
        {
            if (value is null)
            {
                return false;
            }

            // A non-nullable type must be bool itself. For a Nullable<T>, the single type argument
            // is checked, so int? gives false and bool? gives true.
            if (!value.IsNullableType())
            {
                return value == typeof(bool);
            }

            var types = value.GetGenericArguments();
            if (types.Length != 1)
            {
                return false;
            }

            var nested = types.First();
            return nested == typeof(bool);
        }
        #endregion
    }
}
