/*
 * Mode service over crash reporting modes, plus a flag showing whether reporting is enabled.
 */
namespace Brireren.CrashReporting
{
    using Brireren.Services;

    public interface ICrashReportingModeService : IModeService<Brireren.CrashReportingMode, CrashReportingModeEventArgs>
    {
        bool IsEnabled { get; }
    }
}
