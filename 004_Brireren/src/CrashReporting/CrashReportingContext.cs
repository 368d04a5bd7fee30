/*
 * Carries the crash reporting mode, set once at construction, to each crash reporting provider.
 */
namespace Brireren.CrashReporting
{
    public class CrashReportingContext
    {
        public CrashReportingContext(CrashReportingMode mode)
        {
            Mode = mode;
        }

        public CrashReportingMode Mode { get; private set; }
    }
}
