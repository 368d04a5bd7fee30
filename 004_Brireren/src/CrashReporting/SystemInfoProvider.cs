/*
 * Adds system details to a crash report, but only in Full mode; any other mode returns an empty
 * dictionary.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Catel;
using Catel.Threading;
using Orc.SystemInfo;

namespace Brireren.CrashReporting
{
    public class SystemInfoProvider : ICrashReportingProvider
    {
        private readonly ISystemInfoService _systemInfoService;

        public SystemInfoProvider(ISystemInfoService systemInfoService)
        {
            Argument.IsNotNull(() => systemInfoService);

            _systemInfoService = systemInfoService;
        }

        public async Task<Dictionary<string, string>> ProvideAsync(CrashReportingContext crashReportingContext)
        {
            var info = new Dictionary<string, string>();

            if (crashReportingContext.Mode == CrashReportingMode.Full)
            {
                // The system info is collected off the calling thread through TaskHelper.Run.
                var systemInfo = await TaskHelper.Run(() => _systemInfoService.GetSystemInfo());

                foreach (var element in systemInfo)
                {
                    // Entries with a blank name or value are skipped, and a repeated name keeps
                    // the last value, e.g. two "CPU" entries leave the second one.
                    if (!string.IsNullOrWhiteSpace(element.Name) && !string.IsNullOrWhiteSpace(element.Value))
                    {
                        info[element.Name] = element.Value;
                    }
                }
            }

            return info;
        }
    }
}
