// Stand-in for Orc.Feedback's feedback service, written for this project; holds only the members the project calls.
// Opens the configured feedback page in the default browser.
using System.Diagnostics;
using System.Threading.Tasks;
using Catel.Logging;

namespace Orc.Feedback
{
    public class FeedbackService : IFeedbackService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(FeedbackService));

        public string Url { get; set; }

        public Task ProvideFeedbackAsync()
        {
            if (string.IsNullOrWhiteSpace(Url))
            {
                Log.Warning("No feedback url is set, feedback cannot be provided");
                return Task.CompletedTask;
            }

            Log.Info("Opening feedback page '{0}'", Url);
            Process.Start(new ProcessStartInfo(Url) { UseShellExecute = true });
            return Task.CompletedTask;
        }
    }
}
