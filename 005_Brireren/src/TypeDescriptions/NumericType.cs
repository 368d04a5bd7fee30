/*
 * Describes a decimal-number column, parsing with NumberStyles.Number and the culture's number
 * format.
 */
namespace Brireren.TypeDescriptions
{
    using System;
    using System.Globalization;

    public class NumericType : TypeDescription
    {
        public NumericType(bool isNullable = false)
            : base(isNullable ? typeof (decimal?) : typeof (decimal))
        {
        }

        public override bool IsMatch(string stringValue, CultureInfo cultureInfo)
        {
            if (string.IsNullOrEmpty(stringValue))
            {
                return IsNullable;
            }

            // NumberStyles.Number does not allow exponents, so "1e5" rejects this type, while
            // "1,234.5" is accepted under en-US.
            return decimal.TryParse(stringValue, NumberStyles.Number, cultureInfo.NumberFormat, out decimal _);
        }

        public override object ConvertFromString(string stringValue, CultureInfo cultureInfo)
        {
            decimal? value = null;
            // Failure returns null rather than throwing.
            if (decimal.TryParse(stringValue, NumberStyles.Number, cultureInfo.NumberFormat, out var decimalValue))
            {
                value = decimalValue;
            }

            return value;
        }

        public override string ConvertToString(object value, CultureInfo cultureInfo)
        {
            try
            {
                value = EnsureValueConverted(value, cultureInfo);
                if (value is null)
                {
                    return string.Empty;
                }

                // Convert.ToDecimal accepts other numeric types, so a stored int or double is
                // written too. A double beyond the decimal range overflows and yields empty text.
                var decimalValue = Convert.ToDecimal(value);
                return decimalValue.ToString(cultureInfo.NumberFormat) ?? string.Empty;
            }
            catch (FormatException)
            {
                return string.Empty;
            }
            catch (InvalidCastException)
            {
                // Cast failures, from values that cannot become a decimal at all, reach the
                // caller. Format and overflow failures give empty text instead.
                throw;
            }
            catch (OverflowException)
            {
                return string.Empty;
            }
        }
    }
}
