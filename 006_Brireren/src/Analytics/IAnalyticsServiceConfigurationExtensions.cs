/*
 * Reports the current value of each given configuration key to analytics in one batch, beside
 * SendFeatureToggleValuesAsync in Brireren.Ui.Apps.
 */
namespace Brireren.Analytics
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;

    using Catel;
    using Catel.Configuration;
    using Catel.IoC;
    using Catel.Logging;

    using Orc.Analytics;

    using ILog = Catel.Logging.ILog;
    using LogManager = Catel.Logging.LogManager;

    public static class IAnalyticsServiceConfigurationExtensions
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(IAnalyticsServiceConfigurationExtensions));

        /// <summary>
        /// An extension on the analytics service; when no values are given, it still passes an
        /// empty batch on.
        /// </summary>
        public static async Task SendConfigurationValuesAsync(this IAnalyticsService googleAnalytics, params ConfigurationAnalyticsValue[] configurationValues)
        {
            // Null arguments throw here, before the try, so they reach the caller; any later
            // failure is only logged.
            Argument.IsNotNull(nameof(googleAnalytics), googleAnalytics);
            Argument.IsNotNull(nameof(configurationValues), configurationValues);

            try
            {
                // The configuration service is taken from the analytics service's own service
                // locator, so a missing registration ends up in the catch below.
                var configurationService = googleAnalytics.GetServiceLocator().ResolveType<IConfigurationService>();

                // One value per key, under category Configuration; a key never set reports its default.
                var analyticsValues = configurationValues.Select(x => new AnalyticsValue
                {
                    Category = "Configuration",
                    Key = x.Key,
                    Value = configurationService.GetValue(x.Container, x.Key, x.DefaultValue)
                }).ToArray();

                // All the values go out in one call; if it fails, none of them are reported.
                await googleAnalytics.SendAnalyticsValuesAsync(analyticsValues);
            }
            catch (Exception ex)
            {
                // The error is logged and not rethrown, so a failed report does not fail the
                // caller's task.
                Log.Error(ex, "Failed to submit configuration values to analytics");
            }
        }
    }
}
