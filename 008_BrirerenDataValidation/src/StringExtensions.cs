/*
 * Uppercases the first character with the current culture and keeps the rest, so 'entity' becomes
 * 'Entity'; null or empty input throws.
 */
using System;

namespace Brireren.DataValidation
{
    public static class StringExtensions
    {
        public static string ToStringCamelCase(this string data)
        {
            return $"{data[0].ToString().ToUpper()}{data.Substring(1)}";
        }
    }
}
