/*
 * Turns a cell value into something to display. A string equal to trueString gives true, one equal
 * to falseString gives false, null stays null, and everything else becomes text formatted with the
 * current culture.
 */
using System;
using System.Globalization;
using Catel;
using Catel.MVVM.Converters;
using Orc.Theming;

namespace Brireren.Converters
{
    public class ValueToDisplayConverter : ValueConverterBase<object>
    {
        #region Methods
        protected override object Convert(object value, Type targetType, object parameter)
        {
            if (value is null)
            {
                return null;
            }

            const string trueString = "þ";
            const string falseString = "¨";

            // Equals(object) matches only string values, so a boxed non-string never turns into a
            // bool.
            if (trueString.Equals(value))
            {
                return true;
            }

            if (falseString.Equals(value))
            {
                return false;
            }

            var text = ObjectToStringHelper.ToString(value, CultureInfo.CurrentCulture);
            return text;
        }
        #endregion
    }
}
