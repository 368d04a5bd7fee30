/*
 * Describes a plain-text column. Every value matches, so sampling never removes this type, and
 * text is returned unchanged when read.
 */
namespace Brireren.TypeDescriptions
{
    using System.Globalization;

    public class StringType : TypeDescription
    {
        public StringType()
            : base(typeof (string))
        {
        }

        public override bool IsMatch(string stringValue, CultureInfo cultureInfo)
        {
            return true;
        }

        /// <summary>
        /// Guards against endless recursion: EnsureValueConverted calls ConvertToString again for
        /// non-string values. While the flag is set, that nested call returns value.ToString()
        /// instead.
        /// </summary>
        private bool _convertingToString = false;
        public override string ConvertToString(object value, CultureInfo cultureInfo)
        {
            // Edge case: sometimes it seems that value will actually NOT be a string somehow, but
            // it might accidentally be converted back to string all the time.
            if (this._convertingToString)
            {
                var safeString = value != null ? value.ToString() : null;
                return safeString ?? string.Empty;
            }

            try
            {
                this._convertingToString = true;

                var convertedValue = EnsureValueConverted(value, cultureInfo) as string;
                return convertedValue ?? string.Empty;
            }
            finally
            {
                // The flag is cleared in finally, so an exception does not leave later calls stuck
                // on the shortcut.
                this._convertingToString = false;
            }
        }

        public override object ConvertFromString(string stringValue, CultureInfo cultureInfo)
        {
            return stringValue;
        }
    }
}
