/*
 * Describes a date/time column and learns the exact format pattern its samples use. IsMatch first
 * parses leniently with the culture, then requires a format pattern that reproduces exactly the
 * same DateTime. The first pattern found is stored in FormatPattern, and later samples must fit it
 * or a more detailed pattern that contains it. Culture and pattern pairs that have been found are
 * cached in a static list shared by all instances, and later lookups try them before the costly
 * scan over every culture.
 */
namespace Brireren
{
    using Catel.Logging;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    public class DateTimeType : TypeDescription
    {
        #region Constants and static fields
        private static readonly ILog Log = LogManager.GetLogger(typeof(DateTimeType));

        /// <summary>
        /// This list is shared by all instances and only grows. Each entry pairs a pattern with the
        /// culture whose format info it was found in.
        /// </summary>
        private static readonly List<DateTimeFormat> MatchedFormats = new List<DateTimeFormat>();
        #endregion

        #region Constructors
        public DateTimeType(bool isNullable = false)
            : base(isNullable ? typeof(DateTime?) : typeof(DateTime))
        {
        }

        public DateTimeType(DateTimeType typeDescription, bool isNullable)
            : base(typeDescription, isNullable)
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

            // NoCurrentDateDefault stops a time-only value from being placed on today's date, so
            // its parsed value does not depend on the day the code runs.
            if (!DateTime.TryParse(stringValue, cultureInfo.DateTimeFormat, DateTimeStyles.NoCurrentDateDefault, out var dateTime))
            {
                return false;
            }

            if (TryDetectFormatPattern(dateTime, stringValue, cultureInfo))
            {
                return true;
            }

            return false;
        }

        public override object ConvertFromString(string stringValue, CultureInfo cultureInfo)
        {
            // Unparseable text, including null, yields null rather than throwing, even for the
            // non-nullable form.
            DateTime? value = null;
            // TryParse returns default value (today at the start of the day) so that's why we need the flag NoCurrentDateDefault when parsing except this line
            if (DateTime.TryParse(stringValue, cultureInfo.DateTimeFormat, DateTimeStyles.None, out var dateTime))
            {
                value = dateTime;
            }

            return value;
        }

        public override string ConvertToString(object value, CultureInfo cultureInfo)
        {
            // A string is parsed into a DateTime first, while a DateTime passes through unchanged.
            // Any other result, such as null from failed parsing, gives empty text.
            value = EnsureValueConverted(value, cultureInfo);
            DateTime dateTime;
            if (value is DateTime)
            {
                dateTime = (DateTime)value;
            }
            else
            {
                return string.Empty;
            }

            // With a learned pattern "dd-MM-yyyy", 5 March 2020 is written as "05-03-2020".
            // Without a pattern, the culture's general format is used.
            if (!string.IsNullOrWhiteSpace(FormatPattern))
            {
                return (dateTime).ToString(FormatPattern, cultureInfo.DateTimeFormat);
            }

            return (dateTime).ToString(cultureInfo.DateTimeFormat);
        }

        public override TypeDescription CloneAs(bool isNullable)
        {
            // The protected copy constructor keeps the learned FormatPattern in the clone.
            return new DateTimeType(this, isNullable);
        }

        private bool TryDetectFormatPattern(DateTime dateTime, string stringValue, CultureInfo cultureInfo)
        {
            var dateTimeFormatInfo = cultureInfo.DateTimeFormat;

            // A sample that the stored pattern already reproduces is accepted at once, without a
            // search.
            if (IsMatchPattern(FormatPattern, dateTime, stringValue, dateTimeFormatInfo))
            {
                return true;
            }

            var pattern = FindDateTimeFormatPattern(dateTime, stringValue, cultureInfo);
            // Only an empty FormatPattern is filled here, so this step never replaces a pattern
            // that is already set.
            if (string.IsNullOrWhiteSpace(FormatPattern) && !string.IsNullOrWhiteSpace(pattern))
            {
                // Set the format pattern if not already done, but do not remove existing settings
                FormatPattern = pattern;
            }

            // When no pattern is found the sample is rejected, which removes this type from a
            // recognizer's candidates.
            if (string.IsNullOrWhiteSpace(pattern))
            {
                Log.Warning($"Unable to detect format pattern for value '{stringValue}' ({cultureInfo.Name})");
                return false;
            }

            // The sample is accepted if the stored pattern contains the new one, ignoring case.
            // For example, a stored "dd/MM/yyyy HH:mm" accepts a sample that matches "dd/MM/yyyy".
            if (FormatPattern.IndexOf(pattern, StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                return true;
            }

            // If the new pattern contains the stored one, it is more detailed and replaces it, so
            // "dd/MM/yyyy" becomes "dd/MM/yyyy HH:mm". Unrelated patterns, such as "MM/dd/yyyy"
            // against a stored "dd/MM/yyyy", reject the sample.
            if (pattern.IndexOf(FormatPattern, StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                // New format has more details
                FormatPattern = pattern;
                return true;
            }

            return false;
        }

        private static bool IsMatchPattern(string pattern, DateTime dateTime, string stringValue, DateTimeFormatInfo dateTimeFormatInfo)
        {
            if (!DateTime.TryParseExact(stringValue, pattern, dateTimeFormatInfo, DateTimeStyles.NoCurrentDateDefault, out var parsedDateTime))
            {
                return false;
            }

            // Exact parsing alone is not enough: the result must equal the lenient parse. If the
            // culture reads "03/04/2020" as 3 April, the pattern "MM/dd/yyyy" is not accepted,
            // because it would give 4 March.
            return Equals(parsedDateTime, dateTime);
        }

        /// <summary>
        /// Performs a somewhat expensive method that will first try the existing detected formats or, in the worst scenario,
        /// do a brute-force on all available cultures to get the right format.
        /// <para />
        /// Will return <c>null</c> if unable to detect the format pattern.
        /// </summary>
        /// <param name="dateTime">The parsed date time.</param>
        /// <param name="stringValue">The string value.</param>
        /// <param name="cultureInfo">The culture information.</param>
        /// <returns>The matched date time format pattern or <c>null</c> if nothing is found.</returns>
        private string FindDateTimeFormatPattern(DateTime dateTime, string stringValue, CultureInfo cultureInfo)
        {
            // Check if a matching format was ever detected before
            var cachedFormat = MatchedFormats.FirstOrDefault(x => IsMatchPattern(x.Pattern, dateTime, stringValue, x.CultureInfo.DateTimeFormat));
            // Each cached pattern is tested with its own culture's format info, not the caller's
            // culture.
            if (cachedFormat != null)
            {
                return cachedFormat.Pattern;
            }

            // The caller's culture, the invariant culture and the current culture are tried first,
            // then all cultures. The HashSet below skips the repeats this creates.
            var cultures = new List<CultureInfo>
            {
                cultureInfo,
                CultureInfo.InvariantCulture,
                CultureInfo.CurrentCulture
            };
            cultures.AddRange(CultureInfo.GetCultures(CultureTypes.AllCultures));

            var checkedCultures = new HashSet<CultureInfo>();
            foreach (var culture in cultures)
            {
                if (!checkedCultures.Add(culture))
                {
                    continue;
                }

                var dateTimePattern = GetDateTimeFormatPattern(dateTime, stringValue, culture);
                if (!string.IsNullOrWhiteSpace(dateTimePattern))
                {
                    MatchedFormats.Add(new DateTimeFormat { CultureInfo = culture, Pattern = dateTimePattern });
                    return dateTimePattern;
                }
            }

            return null;
        }

        private string GetDateTimeFormatPattern(DateTime dateTime, string stringValue, CultureInfo cultureInfo)
        {
            var dateTimeFormatInfo = cultureInfo.DateTimeFormat;
            // When the time of day is zero, the patterns of the 'd' standard specifier (short
            // date) are tried first; otherwise those of 'D' (long date) are tried.
            var patterns = dateTimeFormatInfo.GetAllDateTimePatterns(dateTime.TimeOfDay.Equals(TimeSpan.Zero) ? 'd' : 'D');

            var matchingPattern = patterns.FirstOrDefault(pattern => IsMatchPattern(pattern, dateTime, stringValue, dateTimeFormatInfo));
            if (matchingPattern != null)
            {
                return matchingPattern;
            }

            // Falls back to every pattern of every standard format for this culture, and returns
            // null if none reproduces the value.
            patterns = dateTimeFormatInfo.GetAllDateTimePatterns();

            return patterns.FirstOrDefault(pattern => IsMatchPattern(pattern, dateTime, stringValue, dateTimeFormatInfo));
        }
        #endregion

        #region Nested type: DateTimeFormat
        private class DateTimeFormat
        {
            #region Properties
            public CultureInfo CultureInfo { get; set; }

            public string Pattern { get; set; }
            #endregion
        }
        #endregion
    }
}
