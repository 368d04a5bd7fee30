/*
 * Registers the application's service implementations with the shared Catel service locator when
 * the module loads. It then resolves framework services from the locator to configure them:
 * pairing dialog view models with windows, adding third-party notices and adding a translation
 * source. Most registrations map one interface to one class. Two services are instead created up
 * front and registered as instances, so several interfaces share one object. The method ends by
 * enabling extra text encodings for the whole process.
 */
using Catel.IoC;
using Catel.Services;
using Brireren;
using Brireren.CommandLine;
using Brireren.CrashReporting;
using Brireren.ProjectManagement;
using Brireren.Services;
using Brireren.SupportPackages;
using Brireren.ViewModels;
using Brireren.Views;
using IdentityModel.OidcClient.Browser;
using Orc.FilterBuilder;
using Orc.LicenseManager;
using Orc.ProjectManagement;
using Orc.Snapshots;
using Orc.SupportPackage;
using Orc.Theming;
using Orc.WorkspaceManagement;
using Orchestra;
using Orchestra.Services;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using Catel.Logging;

/// <summary>
/// Used by the ModuleInit. All code inside the Initialize method is lazily executed and will
/// only get called once, when the AppDomain is loaded.
/// </summary>
public static class ModuleInitializer
{
    #region Methods
    /// <summary>
    /// Initializes the module.
    /// </summary>
    public static void Initialize()
    {
        // Every registration and lookup below goes through this one default container, the same
        // one the rest of the application resolves from.
        var serviceLocator = ServiceLocator.Default;

        // Each RegisterType maps an interface to a class that the locator builds when asked. Fully
        // qualified names pin a type to the stated namespace where the imported namespaces could
        // otherwise be ambiguous.
        serviceLocator.RegisterType<IAppDataService, Brireren.Services.AppDataService>();
        serviceLocator.RegisterType<IProjectCommandLineContextProvider, ProjectCommandLineContextProvider>();
        serviceLocator.RegisterType<Brireren.Licensing.ILicenseValidationService, VisualLicenseValidationService>();
        serviceLocator.RegisterType<ILicenseVisualizerService, DialogLicenseVisualizerService>();
        serviceLocator.RegisterType<IAccountLicenseService, AccountLicenseService>();
        serviceLocator.RegisterType<IAboutInfoService, Brireren.Services.AboutInfoService>();
        serviceLocator.RegisterType<Orchestra.Changelog.ChangelogProviderBase, Brireren.Changelog.ChangelogProvider>();
        serviceLocator.RegisterType<IApplicationTitleService, ApplicationTitleService>();
        serviceLocator.RegisterType<IAccountService, AccountService>();
        serviceLocator.RegisterType<IBrowser, OpenIdConnectBrowserService>();
        serviceLocator.RegisterType<IApplicationLicenseService, ApplicationLicenseService>();
        serviceLocator.RegisterType<IPrintProviderService, PrintProviderService>();
        serviceLocator.RegisterType<IExpertModeService, ExpertModeService>();
        serviceLocator.RegisterType<IVersionHistoryService, VersionHistoryService>();
        serviceLocator.RegisterType<IProjectSettingsService, ProjectSettingsService>();
        serviceLocator.RegisterType<IProjectSettingsCacheService, ProjectSettingsCacheService>();
        serviceLocator.RegisterType<IProjectSettingLocationService, ProjectSettingLocationService>();
        serviceLocator.RegisterType<IRestartApplicationService, RestartApplicationService>();
        serviceLocator.RegisterType<ILogListenerTypeProvider, DefaultLogListenerTypeProvider>();
        serviceLocator.RegisterType<ILastLoadedProjectService, LastLoadedProjectService>();
        serviceLocator.RegisterType<IRefreshProjectService, RefreshProjectService>();
        serviceLocator.RegisterType<IProjectRefreshModeService, ProjectRefreshModeService>();
        serviceLocator.RegisterType<Brireren.Services.IDeltaService, Brireren.Services.DeltaService>();
        serviceLocator.RegisterType<IEulaService, EulaService>();
        serviceLocator.RegisterType<ICommandLineGenerationService, CommandLineGenerationService>();
        serviceLocator.RegisterType<IReleaseNotesService, ReleaseNotesService>();
        serviceLocator.RegisterType<IDragAndDropService, DragAndDropService>();
        serviceLocator.RegisterType<IManageUserDataService, ManageUserDataService>();
        serviceLocator.RegisterType<IFirstRunService, FirstRunService>();
        serviceLocator.RegisterType<ISaveWorkspaceChangesService, SaveWorkspaceChangesService>();
        serviceLocator.RegisterType<ISaveProjectChangesService, SaveProjectChangesService>();
        serviceLocator.RegisterType<IValidationSummaryService, ValidationSummaryService>();
        serviceLocator.RegisterType<IApplicationDataService, ApplicationDataService>();
        serviceLocator.RegisterType<ISnapshotStorageService, Brireren.Services.SnapshotStorageService>();
        serviceLocator.RegisterType<IDataValidationService, DataValidationService>();
        serviceLocator.RegisterType<IApplicationClosingService, ApplicationClosingService>();
        serviceLocator.RegisterType<IFieldTypesService, FieldTypesService>();
        serviceLocator.RegisterType<IUserDefinedFieldTypesService, UserDefinedFieldTypesService>();
        serviceLocator.RegisterType<IZipWorkspacesService, ZipWorkspacesService>();
        serviceLocator.RegisterType<ISupportPackageUploadService, SupportPackageUploadService>();
        serviceLocator.RegisterType<ICustomImplementationResolvingService, CustomImplementationResolvingService>();
        serviceLocator.RegisterType<IProjectSettingsSerializationService, ProjectSettingsSerializationService>();
        serviceLocator.RegisterType<IWorkspacesStorageService, Brireren.WorkspaceManagement.WorkspacesStorageService>();
        serviceLocator.RegisterType<IAutomaticUpdatesChannelService, AutomaticUpdatesChannelService>();
        // The close watchers receive whatever IProjectManager resolves to, so this line decides
        // which project manager closes projects on exit.
        serviceLocator.RegisterType<IProjectManager, FileSystemProjectManager>();
        serviceLocator.RegisterType<IInitialProjectLocationService, Brireren.Services.InitialProjectLocationService>();
        // Four classes implement ISupportPackageContentProvider, so each gets its own tag (its
        // class name, e.g. "AboutInfoSupportPackageContentProvider"). The tag keeps the four
        // registrations distinct instead of one interface key holding a single class.
        serviceLocator.RegisterTypeWithTag<ISupportPackageContentProvider, AboutInfoSupportPackageContentProvider>(typeof(AboutInfoSupportPackageContentProvider).Name);
        serviceLocator.RegisterTypeWithTag<ISupportPackageContentProvider, FeatureTogglesSupportPackageContentProvider>(typeof(FeatureTogglesSupportPackageContentProvider).Name);
        serviceLocator.RegisterTypeWithTag<ISupportPackageContentProvider, ProjectManagerSupportPackageContentProvider>(typeof(ProjectManagerSupportPackageContentProvider).Name);
        serviceLocator.RegisterTypeWithTag<ISupportPackageContentProvider, WorkspacesSupportPackageContentProvider>(typeof(WorkspacesSupportPackageContentProvider).Name);
        serviceLocator.RegisterType<Brireren.IScopeManager, Brireren.ScopeManager>();
        serviceLocator.RegisterType<Brireren.Services.IFilterCollectionService, DefaultFilterCollectionService>();
        serviceLocator.RegisterType<IFilterSerializationService, Brireren.Filtering.FilterSerializationService>();
        serviceLocator.RegisterType<ICrashReportingModeService, CrashReportingModeService>();
        serviceLocator.RegisterType<IExceptionHandlerService, ExceptionHandlerService>();
        serviceLocator.RegisterType<IRunFindReplaceToolService, RunFindReplaceToolService>();
        // TabProjectScopeService backs five scope interfaces, so filter, snapshot, workspace and
        // project scope lookups all take the scope of the selected tab.
        serviceLocator.RegisterType<IFilterScopeService, TabProjectScopeService>();
        serviceLocator.RegisterType<ISnapshotScopeService, TabProjectScopeService>();
        serviceLocator.RegisterType<IWorkspaceScopeService, TabProjectScopeService>();
        serviceLocator.RegisterType<IProjectScopeService, TabProjectScopeService>();
        serviceLocator.RegisterType<IScopeService, TabProjectScopeService>();

        // Services for application activation and single-instance handling, including the
        // instance-name service that InstanceNameCloseApplicationWatcher disables and re-enables
        // during closing.
        serviceLocator.RegisterType<IApplicationActivationService, ApplicationActivationService>();
        serviceLocator.RegisterType<IApplicationInstanceCheckerService, ApplicationInstanceCheckerService>();
        serviceLocator.RegisterType<IApplicationInstanceCommandService, ApplicationInstanceCommandService>();
        serviceLocator.RegisterType<IApplicationInstanceNameService, ApplicationInstanceNameService>();
        serviceLocator.RegisterType<IApplicationInstanceService, ApplicationInstanceService>();

        serviceLocator.RegisterType<IExtensionsInitializationService, DefaultExtensionsInitializationService>();

        // TypeFactory builds objects and fills their constructor parameters from the locator. The
        // dependencies of the two services created below must therefore be resolvable at this
        // point.
        var typeFactory = TypeFactory.Default;

        try
        {
            RegisterWpfServices(serviceLocator, typeFactory);
        }
        catch (FileNotFoundException ex)
        {
            // The colour and tab services and the dialog windows are WPF types: where WPF cannot load (the Linux test run) they are not registered.
            LogManager.GetLogger(typeof(ModuleInitializer)).Warning(ex, "WPF is not available, the colour and tab services and the dialogs are not registered");
        }

        // Each notice is passed as a lambda rather than a built object, so its construction
        // happens inside AddWithTryCatch and not here. The last argument names the embedded text
        // resource that holds the notice.
        var thirdPartyNoticesService = serviceLocator.ResolveType<IThirdPartyNoticesService>();
        thirdPartyNoticesService.AddWithTryCatch(() => new ResourceBasedThirdPartyNotice("CsvHelper", "https://joshclose.github.io/CsvHelper/",
            "Brireren.Ui.Apps", "Brireren", "Resources.ThirdPartyNotices.csvhelper.txt"));
        thirdPartyNoticesService.AddWithTryCatch(() => new ResourceBasedThirdPartyNotice("FontAwesome 4", "https://fontawesome.com/v4.7.0/",
            "Brireren.Ui.Apps", "Brireren", "Resources.ThirdPartyNotices.fontawesome4.txt"));
        thirdPartyNoticesService.AddWithTryCatch(() => new ResourceBasedThirdPartyNotice("Gong WPF DragDrop", "https://github.com/punker76/gong-wpf-dragdrop",
            "Brireren.Ui.Apps", "Brireren", "Resources.ThirdPartyNotices.gong-wpf-dragdrop.txt"));
        thirdPartyNoticesService.AddWithTryCatch(() => new ResourceBasedThirdPartyNotice("Google Analytics SDK", "https://archive.codeplex.com/?p=googleanalyticssdk",
            "Brireren.Ui.Apps", "Brireren", "Resources.ThirdPartyNotices.googleanalyticssdk.txt"));
        thirdPartyNoticesService.AddWithTryCatch(() => new ResourceBasedThirdPartyNotice("Json.NET", "https://www.newtonsoft.com/json",
            "Brireren.Ui.Apps", "Brireren", "Resources.ThirdPartyNotices.json.net.txt"));
        thirdPartyNoticesService.AddWithTryCatch(() => new ResourceBasedThirdPartyNotice("Lucene.NET", "https://github.com/apache/lucenenet",
            "Brireren.Ui.Apps", "Brireren", "Resources.ThirdPartyNotices.lucene.net.txt"));
        thirdPartyNoticesService.AddWithTryCatch(() => new ResourceBasedThirdPartyNotice("Portable.Licensing", "https://github.com/dnauck/Portable.Licensing",
            "Brireren.Ui.Apps", "Brireren", "Resources.ThirdPartyNotices.portable.licensing.txt"));
        thirdPartyNoticesService.AddWithTryCatch(() => new ResourceBasedThirdPartyNotice("SharpRaven", "https://github.com/getsentry/raven-csharp",
            "Brireren.Ui.Apps", "Brireren", "Resources.ThirdPartyNotices.sharpraven.txt"));
        thirdPartyNoticesService.AddWithTryCatch(() => new ResourceBasedThirdPartyNotice("Squirrel.Windows", "https://github.com/Squirrel/Squirrel.Windows",
            "Brireren.Ui.Apps", "Brireren", "Resources.ThirdPartyNotices.squirrel.windows.txt"));
        thirdPartyNoticesService.AddWithTryCatch(() => new ResourceBasedThirdPartyNotice("Windows API Codec Pack", "https://github.com/aybe/Windows-API-Code-Pack-1.1",
            "Brireren.Ui.Apps", "Brireren", "Resources.ThirdPartyNotices.windows-api-codec-pack.txt"));

        // Adds this assembly's resource strings as a source the language service searches for
        // translated text.
        var languageService = serviceLocator.ResolveType<ILanguageService>();
        languageService.RegisterLanguageSource(new LanguageResourceSource("Brireren.Ui.Apps", "Brireren.Properties", "Resources"));

        // On .NET 5 only a small set of encodings is built in. Registering the code-pages provider
        // makes legacy code-page encodings, e.g. Windows-1252, available through
        // Encoding.GetEncoding for the whole process.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void RegisterWpfServices(IServiceLocator serviceLocator, ITypeFactory typeFactory)
    {
        serviceLocator.RegisterType<IAccentColorService, Brireren.Services.AccentColorService>();

        // One UserColorService object is registered under both colour interfaces, so code using
        // either interface shares the same instance and its state.
        var userColorService = typeFactory.CreateInstance<UserColorService>();
        serviceLocator.RegisterInstance(typeof(IUserColorService), userColorService);
        serviceLocator.RegisterInstance(typeof(IFallbackUserColorService), userColorService);

        // One TabService object answers for all three tab interfaces, so suspending tab
        // selection through ISuspendSelectTabService affects the same tabs that ITabService
        // manages.
        var tabService = typeFactory.CreateInstance<TabService>();
        serviceLocator.RegisterInstance(typeof(ITabService), tabService);
        serviceLocator.RegisterInstance(typeof(ISuspendSelectTabService), tabService);
        serviceLocator.RegisterInstance(typeof(ISafeTabService), tabService);

        // Pairing each view model with a window lets code show a dialog by its view model alone,
        // e.g. showing an EulaViewModel opens an EulaWindow.
        var uiVisualizerService = serviceLocator.ResolveType<IUIVisualizerService>();
        uiVisualizerService.Register<AccountViewModel, AccountWindow>();
        uiVisualizerService.Register<EulaViewModel, EulaWindow>();
        uiVisualizerService.Register<ReleaseNotesViewModel, ReleaseNotesWindow>();
        uiVisualizerService.Register<ValidationViewModel, ValidationWindow>();
    }
    #endregion
}
