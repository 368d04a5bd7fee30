/*
 * Describes a time-span column that accepts only text in the constant and general TimeSpan
 * formats.
 */
namespace Brireren.TypeDescriptions
{
    using System;
    using System.Globalization;

    using Catel.Logging;
    public class TimeSpanType : TypeDescription
    {
        #region Constants and static fields
        private static readonly ILog Log = LogManager.GetLogger(typeof(TimeSpanType));
        #endregion
        /// <summary>
        /// "c" is the invariant constant format, and "g" and "G" are the culture-sensitive short
        /// and long general formats; they are tried in that order.
        /// </summary>
        private readonly string[] _timeSpanFormats = new[] { "c", "g", "G" };

        public TimeSpanType(bool isNullable = false)
            : base(isNullable ? typeof (TimeSpan?) : typeof (TimeSpan))
        {
        }

        public override bool IsMatch(string stringValue, CultureInfo cultureInfo)
        {
            if (string.IsNullOrEmpty(stringValue))
            {
                return IsNullable;
            }

            // A colon is required even when parsing succeeds, so plain numbers without one are
            // left to the number types.
            var isMatch = TimeSpan.TryParseExact(stringValue, _timeSpanFormats, cultureInfo.DateTimeFormat, out TimeSpan _);

            // Low chance, but it can happen - in that case it might be a decimal
            return isMatch && stringValue.Contains(':');
        }

        public override object ConvertFromString(string stringValue, CultureInfo cultureInfo)
        {
            TimeSpan? value = null;
            // Failure yields null.
            if (TimeSpan.TryParseExact(stringValue, _timeSpanFormats, cultureInfo.DateTimeFormat, out var timeSpanValue))
            {
                value = timeSpanValue;
            }

            return value;
        }

        public override string ConvertToString(object value, CultureInfo cultureInfo)
        {
            var convertedValue = EnsureValueConverted(value, cultureInfo) as TimeSpan?;
            // TimeSpan.ToString() writes the constant "c" format, so the culture is not used on
            // output; 1 hour 30 minutes becomes "01:30:00".
            return convertedValue?.ToString() ?? string.Empty;
        }
    }
}
