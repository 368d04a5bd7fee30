// Stand-in for Orc.Analytics' view tracking, written for this project; holds only the members the project calls.
// A shown view becomes one analytics value (category "Views", key the view's type name) for the analytics service,
// which sends nothing anywhere here.
using System;
using System.Threading.Tasks;
using System.Windows;
using Catel.IoC;

namespace Orc.Analytics
{
    public static class AnalyticsViewExtensions
    {
        public static Task TrackViewForAnalyticsAsync(this FrameworkElement view)
        {
            Catel.Argument.IsNotNull(nameof(view), view);

            var analyticsService = ServiceLocator.Default.ResolveType<IAnalyticsService>();
            return analyticsService.SendAnalyticsValuesAsync(new[]
            {
                new AnalyticsValue { Category = "Views", Key = view.GetType().Name, Value = DateTime.Now }
            });
        }
    }
}
