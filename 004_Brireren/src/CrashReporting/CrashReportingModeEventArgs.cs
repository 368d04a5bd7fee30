/*
 * Event arguments that carry a crash reporting mode, created by
 * CrashReportingModeService.CreateEventArgs.
 */
using Brireren.Services;

namespace Brireren.CrashReporting
{
    public class CrashReportingModeEventArgs : ModeEventArgs<CrashReportingMode>
    {
        public CrashReportingModeEventArgs(CrashReportingMode mode) : base(mode)
        {
        }
    }
}
