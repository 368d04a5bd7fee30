/*
 * Builds every application settings section with default values, then gives subclasses one hook
 * per section to adjust them. The constructor first creates all sections. Several get fixed
 * values: the license server, the OIDC authority and its single scope, and extensibility turned
 * off. Only after that does it call the virtual Initialize methods in a fixed order. Each hook
 * receives a section that already exists, and the private setters mean sections are changed in
 * place rather than replaced.
 */
using Orc.SupportPackage;

namespace Brireren
{
    using Catel.Data;
    using Brireren.Services;
    using Brireren.Licensing;

    public class ApplicationInfo
    {
        #region Constructors
        public ApplicationInfo(IAppDetectorService appDetector, IAutomaticUpdatesChannelService automaticUpdatesChannelService)
        {
            // Only GeneralInfo and AutomaticUpdatesInfo take the injected detectors; the other
            // sections are built without dependencies.
            General = new GeneralInfo(appDetector);
            Analytics = new AnalyticsInfo();
            Api = new ApiInfo();
            AutomaticSupport = new AutomaticSupportInfo();
            AutomaticUpdates = new AutomaticUpdatesInfo(automaticUpdatesChannelService);
            CrashReporting = new CrashReportingInfo();
            Feedback = new FeedbackInfo();
            License = new LicenseInfo{ LicenseServer = "https://licensing.vendor.example" };
            FileAssociations = new FileAssociationsInfo();
            OidcClient = new OidcClientInfo { Authority = "https://auth.vendor.example/auth/realms/master" };
            // This relies on OidcClientInfo having already created its Scopes collection during
            // construction.
            OidcClient.Scopes.Add("vendor-licensing-server");
            Extensibility = new ExtensibilityInfo { Mode = ExtensibilityMode.None};

            // These virtual calls run inside the base constructor, before a derived class's
            // constructor body. An override therefore cannot rely on fields that the derived
            // constructor sets.
            InitializeGeneral(General);
            InitializeAnalytics(Analytics);
            InitializeApi(Api);
            InitializeAutomaticSupport(AutomaticSupport);
            InitializeAutomaticUpdates(AutomaticUpdates);
            InitializeCrashReporting(CrashReporting);
            InitializeFeedback(Feedback);
            InitializeLicense(License);
            InitializeFileAssociations(FileAssociations);
            InitializeOidcClient(OidcClient);
            InitializeExtensibility(Extensibility);
        }
        #endregion

        #region Properties
        public GeneralInfo General { get; private set; }
        public AnalyticsInfo Analytics { get; private set; }
        public ApiInfo Api { get; private set; }
        public AutomaticSupportInfo AutomaticSupport { get; private set; }
        public AutomaticUpdatesInfo AutomaticUpdates { get; private set; }
        public CrashReportingInfo CrashReporting { get; private set; }
        public FeedbackInfo Feedback { get; private set; }
        public LicenseInfo License { get; private set; }
        public FileAssociationsInfo FileAssociations { get; private set; }
        public OidcClientInfo OidcClient { get; private set; }
        public ExtensibilityInfo Extensibility { get; private set; }
        #endregion

        #region Methods
        /// <summary>
        /// Does nothing by default; an override changes the given section in place.
        /// </summary>
        protected virtual void InitializeGeneral(GeneralInfo info)
        {
        }

        protected virtual void InitializeAnalytics(AnalyticsInfo info)
        {
        }

        protected virtual void InitializeApi(ApiInfo info)
        {
        }

        protected virtual void InitializeAutomaticSupport(AutomaticSupportInfo info)
        {
        }

        protected virtual void InitializeAutomaticUpdates(AutomaticUpdatesInfo info)
        {
        }

        protected virtual void InitializeCrashReporting(CrashReportingInfo info)
        {
        }

        protected virtual void InitializeFeedback(FeedbackInfo info)
        {
        }

        protected virtual void InitializeLicense(LicenseInfo info)
        {
        }

        protected virtual void InitializeFileAssociations(FileAssociationsInfo info)
        {
        }

        protected virtual void InitializeOidcClient(OidcClientInfo oidcClient)
        {
        }

        protected virtual void InitializeExtensibility(ExtensibilityInfo extensibility)
        {
        }
        #endregion
    }
}
