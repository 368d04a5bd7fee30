// Stand-in for Orc.Analytics' analytics service, written for this project; holds only the members the project calls.
// Analytics are not rebuilt: nothing is sent anywhere; the values are only written to the log.
using System.Threading.Tasks;
using Catel.Logging;

namespace Orc.Analytics
{
    public class AnalyticsService : IAnalyticsService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(AnalyticsService));

        public bool IsEnabled { get; set; }

        public Task SendAnalyticsValuesAsync(AnalyticsValue[] analyticsValues)
        {
            if (!IsEnabled)
            {
                Log.Debug("Analytics are disabled, {0} values are not sent", analyticsValues.Length);
                return Task.CompletedTask;
            }

            foreach (var value in analyticsValues)
            {
                Log.Debug("Analytics value (not sent, no analytics server here): {0}.{1} = {2}", value.Category, value.Key, value.Value);
            }

            return Task.CompletedTask;
        }
    }
}
