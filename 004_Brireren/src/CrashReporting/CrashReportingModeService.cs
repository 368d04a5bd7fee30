/*
 * Stores the crash reporting mode in configuration under "General.CrashReportingMode", defaulting
 * to Disabled. The base class does the storage and events, while this class supplies the key, the
 * default and the event arguments. IsEnabled is true for any mode other than Disabled.
 */
using Catel.Configuration;
using Brireren.Services;

namespace Brireren.CrashReporting
{
    public class CrashReportingModeService : ModeServiceBase<CrashReportingMode, CrashReportingModeEventArgs>, ICrashReportingModeService
    {
        public CrashReportingModeService(IConfigurationService configurationService) : base(configurationService)
        {
        }

        protected override string Name => "Crash reporting";

        protected override string ConfigurationKey => "General.CrashReportingMode";

        protected override CrashReportingMode DefaultValue => CrashReportingMode.Disabled;

        public bool IsEnabled => Mode != CrashReportingMode.Disabled;

        protected override CrashReportingModeEventArgs CreateEventArgs(CrashReportingMode mode)
        {
            return new CrashReportingModeEventArgs(mode);
        }
    }
}
