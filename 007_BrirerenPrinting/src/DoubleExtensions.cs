/*
 * Converts lengths between WPF device-independent pixels (1/96 inch) and centimetres.
 */
using Brireren.Printing.Drawing;

namespace Brireren.Printing
{
    public static class DoubleExtensions
    {
        public static double ConvertDipToCentimeters(this double dip)
        {
            // Divides by 96 dots per inch, then multiplies by 2.54; for example 96 dip is 1 inch,
            // which is 2.54 cm.
            return dip / DpiExtensions.DotsPerInch * DpiExtensions.CentimetersPerInch;
        }

        public static double ConvertCentimetersToDip(this double centimeters)
        {
            // The reverse path: 2.54 cm is 1 inch, which is 96 dip.
            return DpiExtensions.ConvertCentimeterToDots(centimeters);
        }
    }
}
