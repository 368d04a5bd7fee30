// Stand-in for Orc.AutomaticSupport's remote support service, written for this project; holds only the members the project calls.
// Remote help is not rebuilt: no support tool is downloaded or started; the request is only logged.
using System.Threading.Tasks;
using Catel.Logging;

namespace Orc.AutomaticSupport
{
    public class AutomaticSupportService : IAutomaticSupportService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(AutomaticSupportService));

        public string SupportUrl { get; set; }

        public string CommandLineParameters { get; set; }

        public Task DownloadAndRunAsync()
        {
            Log.Warning("Remote support is not available here: '{0}' is not downloaded and nothing is started", SupportUrl);
            return Task.CompletedTask;
        }
    }
}
