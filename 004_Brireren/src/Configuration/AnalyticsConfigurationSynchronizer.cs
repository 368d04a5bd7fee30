/*
 * Keeps the analytics service's IsEnabled flag in line with the boolean key
 * "General.EnableAnalytics", which defaults to false. The base class supplies the key and passes
 * each value to ApplyConfiguration.
 */
namespace Brireren.Configuration
{
    using Catel;
    using Catel.Configuration;
    using Orc.Analytics;
    using Orchestra.Configuration;

    public class AnalyticsConfigurationSynchronizer : ConfigurationSynchronizerBase<bool>
    {
        #region Fields
        private readonly IAnalyticsService _analyticsService;
        #endregion

        #region Constructors
        public AnalyticsConfigurationSynchronizer(IConfigurationService configurationService, IAnalyticsService analyticsService)
            : base("General.EnableAnalytics", false, configurationService)
        {
            Argument.IsNotNull(() => analyticsService);

            _analyticsService = analyticsService;
        }
        #endregion

        #region Methods

        protected override string GetStatus(bool value)
        {
            // Produces "Enabled analytics" for true and "Disabled analytics" for false.
            return $"{(value ? "Enabled" : "Disabled")} analytics";
        }

        protected override void ApplyConfiguration(bool value)
        {
            _analyticsService.IsEnabled = value;
        }
        #endregion
    }
}
