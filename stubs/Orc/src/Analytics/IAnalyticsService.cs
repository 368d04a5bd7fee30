// Stand-in for Orc.Analytics' analytics service, written for this project; holds only the members the project calls.
using System.Threading.Tasks;

namespace Orc.Analytics
{
    public interface IAnalyticsService
    {
        bool IsEnabled { get; set; }

        Task SendAnalyticsValuesAsync(AnalyticsValue[] analyticsValues);
    }
}
