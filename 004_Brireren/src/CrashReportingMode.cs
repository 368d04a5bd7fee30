/*
 * Three crash reporting levels; the settings default is Disabled.
 */
namespace Brireren
{
    public enum CrashReportingMode
    {
        Disabled,
        Limited,
        Full
    }
}
