/*
 * Configures the application info base class: it passes the app and channel detector services
 * through, fills in the analytics account id and the crash reporting key, and leaves the feedback
 * settings untouched.
 */
namespace ProductSuiteManager
{
    using Brireren;
    using Brireren.Services;

    public class ProductSuiteManagerApplicationInfo : ApplicationInfo
    {
        #region Constructors
        public ProductSuiteManagerApplicationInfo(IAppDetectorService appDetector, IAutomaticUpdatesChannelService automaticUpdatesChannelService) 
            : base(appDetector, automaticUpdatesChannelService)
        {
        }
        #endregion

        #region Methods
        protected override void InitializeAnalytics(AnalyticsInfo info)
        {
            info.AccountId = "ANALYTICS_ACCOUNT_ID";
        }

        protected override void InitializeCrashReporting(CrashReportingInfo info)
        {
            info.ApiKey = "SENTRY_DSN";
        }

        protected override void InitializeFeedback(FeedbackInfo info)
        {
        }
        #endregion
    }
}
