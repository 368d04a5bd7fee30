/*
 * Reports the effective value of every feature toggle to analytics in one batch.
 */
namespace Brireren.Analytics
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;

    using Catel;
    using Catel.IoC;
    using Catel.Logging;
    using Catel.Reflection;

    using Orc.Analytics;
    using Orc.FeatureToggles;

    using ILog = Catel.Logging.ILog;
    using LogManager = Catel.Logging.LogManager;

    public static class IAnalyticsServiceExtensions
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(IAnalyticsServiceExtensions));

        public static async Task SendFeatureToggleValuesAsync(this IAnalyticsService googleAnalytics)
        {
            Argument.IsNotNull(nameof(googleAnalytics), googleAnalytics);

            try
            {
                // The toggle service comes from the analytics service's own service locator.
                var featureToggleService = googleAnalytics.GetServiceLocator().ResolveType<IFeatureToggleService>();
                var featureToggles = featureToggleService.GetToggles().ToList();

                // There is one value per toggle, under category FeatureToggles and keyed by toggle
                // name; with no toggles an empty array is sent.
                var analyticsValues = new AnalyticsValue[featureToggles.Count];
                for (var i = 0; i < featureToggles.Count; i++)
                {
                    var featureToggle = featureToggles[i];
                    analyticsValues[i] = new AnalyticsValue
                    {
                        Category = "FeatureToggles",
                        Key = featureToggle.Name,
                        Value = featureToggle.EffectiveValue
                    };
                }

                await googleAnalytics.SendAnalyticsValuesAsync(analyticsValues);
            }
            catch (Exception ex)
            {
                // Failures anywhere in the try, resolution included, are logged and not rethrown;
                // only the null check before it can throw.
                Log.Error(ex, "Failed to submit configuration values to analytics");
            }
        }
    }
}
