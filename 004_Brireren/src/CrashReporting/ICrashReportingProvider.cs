/*
 * Contract for providers that asynchronously return string key-value data for a crash report,
 * given its context.
 */
namespace Brireren.CrashReporting
{
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface ICrashReportingProvider
    {
        Task<Dictionary<string, string>> ProvideAsync(CrashReportingContext crashReportingContext);
    }
}
