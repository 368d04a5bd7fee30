/*
 * Describes a whole-number column as int, parsing and formatting with the culture's number format.
 */
namespace Brireren.TypeDescriptions
{
    using System;
    using System.Globalization;

    using Catel.Logging;

    public class IntegerType : TypeDescription
    {
        public IntegerType(bool isNullable = false)
            : base(isNullable ? typeof (int?) : typeof (int))
        {
        }

        public override bool IsMatch(string stringValue, CultureInfo cultureInfo)
        {
            if (string.IsNullOrEmpty(stringValue))
            {
                return IsNullable;
            }

            // NumberStyles.Number allows signs, thousands separators and a decimal point, so with
            // en-US "1,000" parses to 1000 and "5.00" parses to 5. The separator check then
            // rejects "5.00", leaving it to the decimal type.
            var isMatch = int.TryParse(stringValue, NumberStyles.Number, cultureInfo.NumberFormat, out int _);

            // Low chance, but it can happen - in that case it might be a decimal
            return isMatch && !stringValue.Contains(cultureInfo.NumberFormat.NumberDecimalSeparator);
        }

        public override object ConvertFromString(string stringValue, CultureInfo cultureInfo)
        {
            int? value = null;
            // Failed parsing returns null instead of throwing.
            if (int.TryParse(stringValue, NumberStyles.Number, cultureInfo.NumberFormat, out var intValue))
            {
                value = intValue;
            }

            return value;
        }

        public override string ConvertToString(object value, CultureInfo cultureInfo)
        {
            // Values that are neither an int nor parseable text become empty text.
            var convertedValue = EnsureValueConverted(value, cultureInfo) as int?;
            return convertedValue?.ToString(cultureInfo.NumberFormat) ?? string.Empty;
        }
    }
}
