/*
 * Reads a cell symbol as a three-state value: null for null or blank text, true only for text
 * equal to trueString, and false for any other string and for any non-string value.
 */
using System;
using Catel.MVVM.Converters;
using Orc.Theming;

namespace Brireren.Converters
{
    public class UnicodeSymbolToBooleanConverter : ValueConverterBase<object>
    {
        #region Methods
        protected override object Convert(object value, Type targetType, object parameter)
        {
            if (value is null)
            {
                return null;
            }

            if (value is string str)
            {
                if (string.IsNullOrWhiteSpace(str))
                {
                    return null;
                }
            }
            else
            {
                return false;
            }

            // The comparison is ordinal and exact, so surrounding spaces make the result false.
            const string trueString = "þ";

            if (trueString.Equals(str))
            {
                return true;
            }

            return false;
        }
        #endregion
    }
}
