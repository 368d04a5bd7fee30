/*
 * Writes a colour as "#AARRGGBB" and reads "#AARRGGBB" or "#RRGGBB" (opaque) back; the leading
 * '#' is optional when reading.
 */
namespace Brireren.Coloring
{
    using System.Globalization;
    using System.Windows.Media;

    /// <summary>
    /// Writing always emits the alpha byte, while reading takes alpha from the top byte only when
    /// eight digits are given. For example, "#80FF0000" reads as alpha 0x80, red 0xFF, green 0 and
    /// blue 0.
    /// </summary>
    public static class ColorCodeExtensions
    {
        public static string ToStringColorCode(this Color color)
        {
            return $"#{color.A:X2}{color.R:X2}{color.G:X2}{color.B:X2}";
        }

        public static bool TryParseColorCode(this string text, out Color color)
        {
            color = default;

            if (string.IsNullOrWhiteSpace(text))
            {
                return false;
            }

            var code = text.Trim().TrimStart('#');
            // Lengths other than 6 or 8, or any non-hex character, return false and leave color at
            // its default.
            if ((code.Length != 6 && code.Length != 8) || !uint.TryParse(code, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var value))
            {
                return false;
            }

            // With six digits, value >> 24 would be 0, so full opacity is used instead.
            var alpha = code.Length == 8 ? (byte)(value >> 24) : (byte)0xFF;
            color = Color.FromArgb(alpha, (byte)(value >> 16), (byte)(value >> 8), (byte)value);
            return true;
        }
    }
}
