/*
 * Represents a yes/no value as a small immutable struct that wraps a bool, and parses it from text
 * and formats it back. TryParse sends single-character input to the character rules and longer
 * input to a whole-word comparison, so "Y", "n", "YES" and "no" all parse. ToString(pattern) uses
 * the same TryParse to check that a "yes/no" pattern names a yes word first and a no word second.
 * Only then does it return one of the pattern's two halves.
 */
using System;
using Catel.Logging;

namespace Brireren
{
    public struct YesNoBoolean
    {
        #region Constants and static fields
        private static readonly ILog Log = LogManager.GetLogger(typeof (YesNoBoolean));

        public static readonly YesNoBoolean No = new YesNoBoolean(false);
        public static readonly YesNoBoolean Yes = new YesNoBoolean(true);
        #endregion

        #region Fields
        private readonly bool _value;
        #endregion

        #region Constructors
        public YesNoBoolean(bool value)
        {
            _value = value;
        }
        #endregion

        #region Properties
        public bool Value
        {
            get { return _value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Null, empty or whitespace-only input fails and sets value to No. Every failing path
        /// leaves value as No, so callers must check the return value rather than the out value.
        /// </summary>
        public static bool TryParse(string stringValue, out YesNoBoolean value)
        {
            if (string.IsNullOrWhiteSpace(stringValue))
            {
                value = No;
                return false;
            }

            if (stringValue.Length == 1)
            {
                return TryParseChar(stringValue[0], out value);
            }

            return TryParseString(stringValue, out value);
        }

        public override string ToString()
        {
            return _value ? "Yes" : "No";
        }

        public string ToString(string pattern)
        {
            if (string.IsNullOrWhiteSpace(pattern))
            {
                return ToString();
            }

            // A pattern must split into exactly two halves. "Yes/No/Maybe" or "Yes" falls back to
            // the plain Yes/No text without a warning.
            var values = pattern.Split('/');
            if (values.Length != 2)
            {
                return ToString();
            }

            YesNoBoolean yes;
            YesNoBoolean no;
            // Each half is parsed with the same rules as input, and the first half must mean yes
            // and the second no. For example, "y/n" gives "y" for true and "n" for false, while
            // "n/y" or "Ja/Nee" logs a warning and yields "Yes"/"No".
            if (!TryParse(values[0], out yes) || !TryParse(values[1], out no) || !yes.Value || no.Value)
            {
                Log.Warning("Incorrect pattern for Y/N value '" + pattern + "'");
                return ToString();
            }

            return _value ? values[0] : values[1];
        }

        private static bool TryParseString(string stringValue, out YesNoBoolean value)
        {
            // Whole words are compared with the ToString text, ignoring case, so only "yes" and
            // "no" in any casing match; "yep" fails.
            if (string.Equals(stringValue, No.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                value = No;
                return true;
            }

            if (string.Equals(stringValue, Yes.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                value = Yes;
                return true;
            }

            value = No;
            return false;
        }

        private static bool TryParseChar(char ch, out YesNoBoolean value)
        {
            switch (ch)
            {
                case 'Y':
                case 'y':
                    value = YesNoBoolean.Yes;
                    return true;

                case 'N':
                case 'n':
                    value = YesNoBoolean.No;
                    return true;
            }

            value = No;
            return false;
        }
        #endregion
    }
}
