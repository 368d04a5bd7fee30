/*
 * Turns a hex character reference such as "&#xf137;" into a string holding that character by
 * stripping "&#x" and ";" and parsing the hex.
 */
using System;
using System.Globalization;

namespace Brireren.Fonts
{
    public static class FontHelper
    {
        public static string GetCharacter(string unicode)
        {
            unicode = unicode.Replace("&#x", string.Empty);
            unicode = unicode.TrimEnd(';');

            var uniChar = Int32.Parse(unicode, NumberStyles.AllowHexSpecifier);
            return uniChar > 0xFFFF ? char.ConvertFromUtf32(uniChar) : ((char)uniChar).ToString();
        }
    }
}
