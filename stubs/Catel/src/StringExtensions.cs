// Stand-in for Catel's string extension methods (Catel), written for this project; holds only the
// members the project calls.
using System;
using System.Linq;
using System.Text;

namespace Catel
{
    public static class StringExtensions
    {
        public static bool EqualsIgnoreCase(this string str, string valueToCheck)
            => string.Equals(str, valueToCheck, StringComparison.OrdinalIgnoreCase);

        public static bool EqualsAnyIgnoreCase(this string str, params string[] valuesToCheck)
            => valuesToCheck.Any(x => str.EqualsIgnoreCase(x));

        public static bool ContainsIgnoreCase(this string str, string valueToCheck)
            => str is not null && valueToCheck is not null && str.Contains(valueToCheck, StringComparison.OrdinalIgnoreCase);

        public static bool StartsWithIgnoreCase(this string str, string valueToCheck)
            => str is not null && valueToCheck is not null && str.StartsWith(valueToCheck, StringComparison.OrdinalIgnoreCase);

        public static bool EndsWithIgnoreCase(this string str, string valueToCheck)
            => str is not null && valueToCheck is not null && str.EndsWith(valueToCheck, StringComparison.OrdinalIgnoreCase);

        public static int IndexOfIgnoreCase(this string str, string valueToCheck)
            => str.IndexOf(valueToCheck, StringComparison.OrdinalIgnoreCase);

        public static string ReplaceIgnoreCase(this string str, string oldValue, string newValue)
            => string.IsNullOrEmpty(str) || string.IsNullOrEmpty(oldValue) ? str : str.Replace(oldValue, newValue ?? string.Empty, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Makes the text usable in names and paths: spaces and dots are replaced, letters and digits kept,
        /// other characters dropped; lower case unless <paramref name="keepOriginalCase"/>.
        /// </summary>
        public static string GetSlug(this string input, string spaceReplacement = "", string dotReplacement = "", bool keepOriginalCase = false)
        {
            if (string.IsNullOrEmpty(input))
            {
                return string.Empty;
            }

            var builder = new StringBuilder(input.Length);
            foreach (var c in input.Trim())
            {
                if (c == ' ')
                {
                    builder.Append(spaceReplacement);
                }
                else if (c == '.')
                {
                    builder.Append(dotReplacement);
                }
                else if (char.IsLetterOrDigit(c) || c == '_' || c == '-')
                {
                    builder.Append(c);
                }
            }

            var slug = builder.ToString();
            return keepOriginalCase ? slug : slug.ToLowerInvariant();
        }
    }
}
