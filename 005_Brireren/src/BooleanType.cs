/*
 * Describes a true/false column that accepts only the words bool.TryParse understands, such as
 * "True" or "false" in any casing, so "yes" or "1" eliminate it. Empty text matches only the
 * nullable form.
 */
namespace Brireren
{
    using Catel;
    using Catel.Logging;
    using System;
    using System.Globalization;

    public class BooleanType : TypeDescription
    {
        #region Constants and static fields
        private static readonly ILog Log = LogManager.GetLogger(typeof(BooleanType));
        #endregion

        #region Constructors
        public BooleanType(bool isNullable = false)
            : base(isNullable ? typeof(bool?) : typeof(bool))
        {
        }
        #endregion

        #region Methods
        public override bool IsMatch(string stringValue, CultureInfo cultureInfo)
        {
            if (string.IsNullOrEmpty(stringValue))
            {
                return IsNullable;
            }

            return bool.TryParse(stringValue, out _);
        }

        public override object ConvertFromString(string stringValue, CultureInfo cultureInfo)
        {
            // Whitespace maps to null only for the nullable form; otherwise it reaches the parse
            // and throws.
            if (IsNullable && string.IsNullOrWhiteSpace(stringValue))
            {
                return null;
            }

            if (bool.TryParse(stringValue, out var value))
            {
                return value;
            }

            // The exception is logged and created in one step, then thrown here.
            throw Log.ErrorAndCreateException<InvalidCastException>($"Unable to convert '{stringValue}' to boolean value");
        }

        public override string ConvertToString(object value, CultureInfo cultureInfo)
        {
            // Anything that is not a bool, including null, becomes empty text.
            var convertedValue = value as bool?;
            if (!convertedValue.HasValue)
            {
                return string.Empty;
            }

            return ObjectToStringHelper.ToString(value);
        }
        #endregion
    }
}
