/*
 * Tests the typed page-range parser and the conversions between centimetres, dots and
 * device-independent pixels.
 */
using System.Linq;
using Brireren.Printing;
using Brireren.Printing.Drawing;
using Xunit;

namespace Brireren.Tests.Printing
{
    /// <summary>
    /// The plain logic of part 007; printing itself and the settings (System.Printing, WPF values) do not load here.
    /// </summary>
    public class PrintingTests
    {
        /// <summary>
        /// A single page such as 5 becomes 5-5, and a reversed 5-2 is kept as typed. Letters, 0,
        /// open ends, two dashes and -4 are all dropped, so only 4-4 is left in the third case;
        /// blank and null give no ranges.
        /// </summary>
        [Theory]
        [InlineData("1-3, 5; 8 - 10", "1-3 5-5 8-10")]
        [InlineData("5-2", "5-2")]
        [InlineData("a, 0, 2-x, 1-2-3, -4, 4", "4-4")]
        [InlineData(" ", "")]
        [InlineData(null, "")]
        public void GetRanges_ReadsTypedPageRanges(string text, string expected)
        {
            var ranges = text.GetRanges();

            Assert.Equal(expected, string.Join(" ", ranges.Select(x => $"{x.PageFrom}-{x.PageTo}")));
        }

        [Fact]
        public void UnitConversions_UseNinetySixDotsPerInch()
        {
            // 2.54 cm is one inch, so it gives 96 dots; the 21 cm round trip checks that both
            // directions use the same factor.
            Assert.Equal(96d, DpiExtensions.ConvertCentimeterToDots(2.54d), 9);
            Assert.Equal(2.54d, 96d.ConvertDipToCentimeters(), 9);
            Assert.Equal(21d, 21d.ConvertCentimetersToDip().ConvertDipToCentimeters(), 9);
        }
    }
}
