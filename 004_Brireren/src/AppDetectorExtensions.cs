/*
 * Sorts app detectors the way the product suite does: suite apps are those of the EltaRa company,
 * and the product suite manager itself (abbreviation PSM) is an infrastructure app.
 */
namespace Brireren
{
    using Catel;

    public static class AppDetectorExtensions
    {
        public static bool IsEltaRaApp(this IAppDetector appDetector)
        {
            Argument.IsNotNull(() => appDetector);

            return appDetector.Company == "EltaRa";
        }

        public static bool IsInfrastructureApp(this IAppDetector appDetector)
        {
            Argument.IsNotNull(() => appDetector);

            return appDetector.Abbreviation.EqualsIgnoreCase("PSM");
        }
    }
}
