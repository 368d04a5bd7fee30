/*
 * Holds the crash-reporting API key as a plain settable string.
 */
namespace Brireren
{
    public class CrashReportingInfo
    {
        public string ApiKey { get; set; }

        public CrashReportingInfo()
        {
        }
    }
}
