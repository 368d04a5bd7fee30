/*
 * Converts centimetres to dots of 1/96 inch, the unit of System.Printing media sizes and of WPF
 * device-independent pixels.
 */
namespace Brireren.Printing.Drawing
{
    public static class DpiExtensions
    {
        public const double DotsPerInch = 96d;
        public const double CentimetersPerInch = 2.54d;

        public static double ConvertCentimeterToDots(double centimeters)
        {
            return centimeters / CentimetersPerInch * DotsPerInch;
        }
    }
}
