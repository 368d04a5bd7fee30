/*
 * Describes a yes/no column stored as a bool and learns how the column spells its values. The
 * first yes-like sample and the first no-like sample each fix a spelling that later samples must
 * repeat exactly. Once both spellings are known, they form a FormatPattern such as "Y/N".
 * ConvertToString passes that pattern to YesNoBoolean.ToString, so values are written back in the
 * column's own spelling.
 */
using System;
using System.Globalization;
using Catel.Logging;

namespace Brireren
{
    public class YesNoBooleanType : TypeDescription
    {
        #region Constants and static fields
        private static readonly ILog Log = LogManager.GetLogger(typeof (YesNoBooleanType));
        #endregion

        #region Fields
        /// <summary>
        /// Each spelling stays null until the first matching sample, then stays fixed for the life
        /// of this instance.
        /// </summary>
        private string _noPattern;
        private string _yesPattern;
        #endregion

        #region Constructors
        public YesNoBooleanType(bool isNullable = false)
            : base(isNullable ? typeof (bool?) : typeof (bool))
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

            YesNoBoolean yesNoBoolean;
            // Words such as "True" fail here, although ConvertFromString accepts them.
            if (!YesNoBoolean.TryParse(stringValue, out yesNoBoolean))
            {
                return false;
            }

            if (TryDetectFormatPattern(yesNoBoolean, stringValue))
            {
                return true;
            }

            return false;
        }

        public override object ConvertFromString(string stringValue, CultureInfo cultureInfo)
        {
            if (IsNullable && string.IsNullOrWhiteSpace(stringValue))
            {
                return null;
            }

            YesNoBoolean value;
            // Yes/no text yields the plain bool. Text such as "True" is accepted next through
            // bool.TryParse and also returned as a plain bool.
            if (YesNoBoolean.TryParse(stringValue, out value))
            {
                return value.Value;
            }

            bool boolValue;
            if (bool.TryParse(stringValue, out boolValue))
            {
                return boolValue;
            }

            throw Log.ErrorAndCreateException<InvalidCastException>("Unable to convert '" + stringValue + "' to boolean value");
        }

        public override string ConvertToString(object value, CultureInfo cultureInfo)
        {
            YesNoBoolean yesNoBoolean;
            if (value is YesNoBoolean)
            {
                yesNoBoolean = (YesNoBoolean) value;
                // With FormatPattern "y/n", Yes is written as "y". An empty pattern gives "Yes" or
                // "No".
                return yesNoBoolean.ToString(FormatPattern);
            }

            bool boolValue;
            if (value is bool)
            {
                boolValue = (bool) value;
            }
            else
            {
                return string.Empty;
            }

            return (boolValue ? YesNoBoolean.Yes : YesNoBoolean.No).ToString(FormatPattern);
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
            {
                return false;
            }

            // Requiring the exact runtime type keeps this apart from a plain bool description with
            // the same Type, which the base comparison alone would call equal.
            if (GetType() != obj.GetType())
            {
                return false;
            }

            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            // The runtime type is mixed in so the hash stays consistent with Equals.
            return (GetType().GetHashCode() * 397) ^ base.GetHashCode();
        }

        private bool TryDetectFormatPattern(YesNoBoolean yesNoBoolean, string stringValue)
        {
            var value = yesNoBoolean.Value;

            if (value && TrySetYesPattern(stringValue))
            {
                return true;
            }

            if (!value && TrySetNoPattern(stringValue))
            {
                return true;
            }

            return false;
        }

        private bool TrySetYesPattern(string stringValue)
        {
            if (_yesPattern is null)
            {
                // The first yes sample sets the spelling. With samples "Y", "Y", "yes", the third
                // is rejected because the comparison is exact and case-sensitive.
                _yesPattern = stringValue;
                UpdateFormatPattern();
                return true;
            }

            return !string.Equals(_yesPattern, string.Empty) &&
                   string.Equals(_yesPattern, stringValue);
        }

        private bool TrySetNoPattern(string stringValue)
        {
            if (_noPattern is null)
            {
                _noPattern = stringValue;
                UpdateFormatPattern();
                return true;
            }

            return !string.Equals(_noPattern, string.Empty) &&
                   string.Equals(_noPattern, stringValue);
        }

        private void UpdateFormatPattern()
        {
            // Until both spellings are known the pattern stays empty, which makes ConvertToString
            // fall back to "Yes"/"No".
            if (string.IsNullOrWhiteSpace(_yesPattern) || string.IsNullOrWhiteSpace(_noPattern))
            {
                FormatPattern = string.Empty;
                return;
            }

            // Samples "Y" then "N" give "Y/N".
            FormatPattern = _yesPattern + "/" + _noPattern;
        }
        #endregion
    }
}
