/*
 * Drives the shell's start-up through the base Orchestra stages in order: before the splash
 * screen, before creating the shell, after creating it, before showing it and after showing it.
 * The first stage handles installer launches and parses the command line into the flags behind
 * ShowSplashScreen and ShowShell. It also takes the instance lock and exits early when another
 * instance is activated instead. The middle stages wire services, fonts, feature toggles, updates,
 * settings, the welcome wizard, the licence agreement, plugins and analytics, and each stage ends
 * with a hotfix pass tagged with its own reason. Scheduling and notifications are halted early,
 * and the last stage queues their restart, the project load and the instance unlock on
 * ShellActivatedActionQueue.
 */
namespace Brireren.Services;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Analytics;
using Catel;
using Catel.Configuration;
using Catel.IoC;
using Catel.Logging;
using Catel.MVVM;
using Catel.Reflection;
using Catel.Services;
using Catel.Threading;
using Catel.Windows.Controls;
using CommandLine;
using Configuration;
using FeatureToggles;
using FileAssociation;
using Brireren.Licensing;
using Hotfixing;
using MethodTimer;
using Orc.Analytics;
using Orc.AutomaticSupport;
using Orc.CommandLine;
using Orc.Extensibility;
using Orc.Feedback;
using Orc.FeatureToggles;
using Orc.FileAssociation;
using Orc.Notifications;
using Orc.Scheduling;
using Orc.Snapshots;
using Orc.Squirrel;
using Orc.Theming;
using Orc.WorkspaceManagement;
using Orchestra.Services;
using ProjectManagement;
using ProjectManagement.Watchers;
using Snapshots;
using Orc.Wizard;
using Wizards;
using Wizards.Welcome.Models;
using WorkspaceManagement;

/// <summary>
/// Abstract so that a concrete shell supplies RegisterTypes, LoadProjectAsync and the other virtual
/// hooks; overrides keep their place in the fixed stage order, so a hook may only rely on work done
/// by the steps that run before it.
/// </summary>
public abstract class ApplicationInitializationServiceBase : Orchestra.Services.ApplicationInitializationServiceBase
{
    private static readonly ILog Log = LogManager.GetLogger(typeof(ApplicationInitializationServiceBase));

    /// <summary>
    /// Protected so subclasses close through the same service that the early-exit paths in the
    /// first stage use.
    /// </summary>
    protected readonly ICloseApplicationService CloseApplicationService;
    /// <summary>
    /// Set at the start of InitializeBeforeCreatingShellAsync and never cleared;
    /// InitializeFeedback, InitializeUpdates, InitializeFileAssociations and
    /// InitializeAutomaticSupport dereference it, so they may only run after that point.
    /// </summary>
    private Brireren.ApplicationInfo _applicationInfo;

    /// <summary>
    /// Both flags start true and are lowered only after the command line is parsed in
    /// InitializeBeforeShowingSplashScreenAsync; until then the properties below report true.
    /// </summary>
    private bool _showSplashScreen = true;
    private bool _showShell = true;

    /// <summary>
    /// All three dependencies are required. The action queue is created here through the type
    /// factory so it already exists when the last stage enqueues into it.
    /// </summary>
    protected ApplicationInitializationServiceBase(ITypeFactory typeFactory, IServiceLocator serviceLocator, ICloseApplicationService closeApplicationService)
    {
        Argument.IsNotNull("typeFactory", typeFactory);
        Argument.IsNotNull("serviceLocator", serviceLocator);
        Argument.IsNotNull("closeApplicationService", closeApplicationService);

        CloseApplicationService = closeApplicationService;

        TypeFactory = typeFactory;
        ServiceLocator = serviceLocator;

        ShellActivatedActionQueue = typeFactory.CreateInstance<ShellActivatedActionQueue>();
    }

    /// <summary>
    /// Read by the base class; the value reflects the command line only after the first stage has
    /// parsed it.
    /// </summary>
    public override bool ShowSplashScreen
    {
        get { return _showSplashScreen; }
    }

    public override bool ShowShell
    {
        get { return _showShell; }
    }

    /// <summary>
    /// Gets the shell activated action queue.
    /// </summary>
    /// <value>The shell activated action queue.</value>
    protected ShellActivatedActionQueue ShellActivatedActionQueue { get; private set; }

    /// <summary>
    /// Gets or sets a value indicating whether license checks should be skipped.
    /// <para/>
    /// For example, should only be used when the application is running on the development machine and license checks can be skipped. Use with caution!
    /// </summary>
    protected bool SkipLicenseChecks { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the changelog of the registered changelog providers
    /// is shown after the shell is shown.
    /// </summary>
    protected bool ShowChangelog { get; set; }

    /// <summary>
    /// Gets the <see cref="ITypeFactory"/>.
    /// </summary>
    /// <value>The type factory.</value>
    public ITypeFactory TypeFactory { get; private set; }

    /// <summary>
    /// Gets or sets the service locator.
    /// </summary>
    /// <value>The service locator.</value>
    public IServiceLocator ServiceLocator { get; private set; }

    /// <summary>
    /// Runs before any UI appears and may close the application at two points: on an installer
    /// launch and when another instance is already running. Both exits confirm start-up first and
    /// then return, so nothing after them in this stage runs.
    /// </summary>
    [Time]
    public override async Task InitializeBeforeShowingSplashScreenAsync()
    {
        // Registered and then resolved at once so the configuration service instance exists before
        // any later step asks for it.
        ServiceLocator.RegisterType<IConfigurationService, ConfigurationService>();

        var configurationService = ServiceLocator.ResolveType<IConfigurationService>();
        Log.Debug($"Force instantiated configuration service '{configurationService.GetType().FullName}'");

        // Only the Shutdown result stops start-up; every other result continues to command-line
        // parsing. On Shutdown, start-up is still confirmed before the application closes.
        var squirrelLaunchResult = await SquirrelHelper.HandleSquirrelAutomaticallyAsync();
        if (squirrelLaunchResult == SquirrelLaunchResult.Shutdown)
        {
            Log.Info("Squirrel is used to launch application, shutting down");
            var ensureStartupService = ServiceLocator.ResolveType<IEnsureStartupService>();
            ensureStartupService.ConfirmApplicationStartedSuccessfully();

            await CloseApplicationService.ReleaseAndCloseAsync();
            return;
        }

        // Very first, setup command line to allow the app to start in multiple ways
        var commandLineService = ServiceLocator.ResolveType<ICommandLineService>();

        var commandLine = commandLineService.GetCommandLine();
        Log.Info("App was launched using the following command line:");
        Log.Info(commandLine);

        var commandLineParser = ServiceLocator.ResolveType<ICommandLineParser>();
        var shellCommandLineContext = new ShellCommandLineContext();
        // The parser fills shellCommandLineContext in place, and its flags are read straight
        // after.
        commandLineParser.Parse(commandLine, shellCommandLineContext);

        // Headless overrides both hide switches. For example, IsHeadless true with HideSplash
        // false still gives no splash and no shell, while HideSplash alone hides only the splash
        // and leaves the shell visible.
        _showSplashScreen = !shellCommandLineContext.IsHeadless && !shellCommandLineContext.HideSplash;
        _showShell = !shellCommandLineContext.IsHeadless && !shellCommandLineContext.HideShell;

        // In headless mode notifications go to SilentNotificationService. This registration
        // happens before RegisterTypes and before anything resolves INotificationService, which is
        // first resolved in the next stage.
        if (shellCommandLineContext.IsHeadless)
        {
            Log.Info("Running in headless mode, register specific implementations for this mode");

            ServiceLocator.RegisterType<INotificationService, SilentNotificationService>();
        }

        // Subclass registrations run here: after the headless choice and before the base Orchestra
        // initialisation and the single-instance check, so both of those can resolve what a
        // subclass registers.
        RegisterTypes(ServiceLocator);

        // Reuses a watcher that RegisterTypes may already have registered instead of registering a
        // second one; in either case the one instance is attached.
        var appDomainRuntimeAssemblyWatcher = ServiceLocator.IsTypeRegistered<AppDomainRuntimeAssemblyWatcher>()
            ? ServiceLocator.ResolveType<AppDomainRuntimeAssemblyWatcher>()
            : ServiceLocator.RegisterTypeAndInstantiate<AppDomainRuntimeAssemblyWatcher>();

        appDomainRuntimeAssemblyWatcher.Attach();

        // The lock taken here is released either on the early-exit path below or, on a normal
        // start, by the queued shell-activated action once LoadProjectAsync completes.
        var instanceService = ServiceLocator.ResolveType<IApplicationInstanceService>();
        instanceService?.Lock();

        await base.InitializeBeforeShowingSplashScreenAsync();

        // TryResolveType makes the single-instance check optional: with no checker registered,
        // start-up always continues. When the checker activates an instance that is already
        // running, this one confirms start-up, releases its lock and closes.
        var applicationInstanceCheckerService = ServiceLocator.TryResolveType<IApplicationInstanceCheckerService>();
        if (applicationInstanceCheckerService is not null && applicationInstanceCheckerService.ActivateExistingInstance())
        {
            Log.Info("Existing application found and activated, shutting down");

            var ensureStartupService = ServiceLocator.ResolveType<IEnsureStartupService>();
            ensureStartupService.ConfirmApplicationStartedSuccessfully();

            instanceService?.Unlock();

            await CloseApplicationService.ReleaseAndCloseAsync();
            return;
        }

        // The protocol set is fixed before the first hotfix pass, so it already applies to that
        // pass and to every later stage.
        await InitializeHttpSecurityAsync();

        // First actions
        await InitializeHotfixesAsync("Before showing splashscreen");

        // Some services that work in the background, need to be resolved early
        ServiceLocator.ResolveType<IApplicationInstanceService>();

        // Each call registers and also creates its watcher, so these watchers are live for the
        // rest of start-up rather than waiting for a first resolve.
        ServiceLocator.RegisterTypeAndInstantiate<AppDisplayVersionConfigurationSynchronizer>();
        ServiceLocator.RegisterTypeAndInstantiate<InstanceNameCloseApplicationWatcher>();
        ServiceLocator.RegisterTypeAndInstantiate<ProjectManagementCloseApplicationWatcher>();
        ServiceLocator.RegisterTypeAndInstantiate<TrimAutomaticSnapshotsWatcher>();
        ServiceLocator.RegisterTypeAndInstantiate<ClearAutomaticSnapshotsOnManualSnapshotRestoreWatcher>();
        ServiceLocator.RegisterTypeAndInstantiate<LoadProjectFromCommandLineWatcher>();
    }

    /// <summary>
    /// Does the bulk of service setup. The order matters: ApplicationInfo must be read first, the
    /// welcome wizard and licence agreement may request a close midway, and plugins load in
    /// parallel with the licence agreement dialog.
    /// </summary>
    [Time]
    public override async Task InitializeBeforeCreatingShellAsync()
    {
        // Read info very early
        _applicationInfo = ServiceLocator.TryResolveType<Brireren.ApplicationInfo>();
        // A missing ApplicationInfo is fatal: the exception is logged and thrown, because the
        // steps after this dereference its sections without checking for null.
        if (_applicationInfo is null)
        {
            throw Log.ErrorAndCreateException<InvalidOperationException>("In order to use this ApplicationInitializationService, an instance of ApplicationInfo must be registered in the ServiceLocator");
        }

        // Scheduling cannot work yet
        ServiceLocator.RegisterInstance(_applicationInfo.License);

        // Stopped here and started again only by the last shell-activated action, so no scheduled
        // job runs while start-up is still in progress.
        var schedulingService = ServiceLocator.ResolveType<ISchedulingService>();
        schedulingService.Stop();

        // Resume comes later through the dispatcher in the first shell-activated action, not
        // directly from the later stage.
        var notificationService = ServiceLocator.ResolveType<INotificationService>();
        notificationService.Suspend();  // Will be restarted is InitializationAfterShowingShell

        ServiceLocator.RegisterTypeAndInstantiate<EnableDebugLoggingInExpertModeWatcher>();

        InitializationHelper.Initialize<IInitializeBeforeCreatingShell>();
        ShellInitializationHelper.InitializeBeforeCreatingShell(ServiceLocator);

        InitializeFonts();

        // First of two loads; the second comes after plugins have initialised, and the
        // IsTypeRegistered guard inside keeps the toggle watcher from being created twice.
        await InitializeFeatureTogglesAsync();

        // This has to happen relatively early since license checks should happen before license wizard etc
        InitializeFeedback();

        // This has to happen relatively early since license checks should happen before license wizard etc
        InitializeUpdates();

        // This has to happen relatively early since license checks should happen before license wizard etc
        InitializeFileAssociations();

        // Settings are initialised before the welcome wizard, so the configuration initialisation
        // service and the synchronizers already exist while it runs.
        InitializeSettings();

        // show this handy welcome wizard
        await ShowWelcomeWizardIfRequiredAsync();

        var extensionsInitializationService = ServiceLocator.ResolveType<IExtensionsInitializationService>();
        // Plugin initialisation is started but not awaited, so it overlaps with the licence
        // agreement dialog. Nothing between this line and the await below may depend on plugins
        // having loaded.
        var pluginsInitializationTask = extensionsInitializationService.InitializePluginsAsync();

        await CheckEulaAsync();

        await pluginsInitializationTask;

        // Runs only after plugin initialisation has finished, so the watchers it creates and the
        // workspace manager it resolves come after any plugin registrations.
        await InitializeAfterPluginsInstantiationAsync(ServiceLocator);

        await InitializeFeatureTogglesAsync();

        // load color theme
        var userColorService = ServiceLocator.ResolveType<IUserColorService>();
        await userColorService.LoadUserColorsAsync();

        // Commands are created after plugins and feature toggles; overrides of InitializeCommands
        // can therefore use what plugins registered.
        InitializeCommands();

        // The four actions go through TaskHelper.RunAndWaitAsync, so none may depend on another
        // having run first. InitializeAutomaticSupport reads _applicationInfo, which was set at
        // the start of this method.
        await TaskHelper.RunAndWaitAsync(new Action[]
        {
            WriteVersionHistory,
            ImprovePerformance,
            InitializeAnalytics,
            InitializeAutomaticSupport,
        });

        await InitializeFiltersAsync();

        await InitializeWorkspacesAsync();

        // Runs after the second feature-toggle load, so the toggle values it sends include those
        // known once plugins are in place.
        await SendInitialAnalyticsAsync();

        // Second actions
        await InitializeHotfixesAsync("Before creating shell");
    }

    /// <summary>
    /// When licence checks are skipped, the licence page is removed. A summary page is appended
    /// only if some page is left, so a wizard whose pages were all shown before stays empty and is
    /// never displayed. For example, with only the licence page left and checks skipped, no summary
    /// is added and no wizard appears.
    /// </summary>
    protected virtual async Task ConfigureWelcomeWizardAsync(IWizard wizard)
    {
        if (SkipLicenseChecks)
        {
            var licenseWizardPage = wizard.FindPageByType<LicenseWizardPage>();
            if (licenseWizardPage is not null)
            {
                wizard.RemovePage(licenseWizardPage);
            }
        }

        if (wizard.Pages.Any())
        {
            wizard.AddPage<SummaryWizardPage>();
        }
    }

    /// <summary>
    /// Pages already recorded in configuration are removed before the wizard is configured, so only
    /// unseen pages appear. The shown pages are stored only after the user finishes, so cancelling
    /// brings the same pages back on the next start.
    /// </summary>
    protected virtual async Task ShowWelcomeWizardIfRequiredAsync()
    {
        var configurationService = ServiceLocator.ResolveType<IConfigurationService>();
        var firstRunService = ServiceLocator.ResolveType<IFirstRunService>();

        var wizard = firstRunService.CreateWizard();
        wizard.RemoveShownPages(configurationService);

        await ConfigureWelcomeWizardAsync(wizard);

        if (wizard.Pages.Any())
        {
            Log.Info("Running the app for the first time, showing welcome wizard");

            var wizardService = ServiceLocator.ResolveType<IWizardService>();
            var result = await wizardService.ShowWizardAsync(wizard);
            // On cancel the close is requested and the method returns before StoreShownPages,
            // leaving the pages recorded as unseen.
            if (result == false)
            {
                Log.Info("User canceled the wizard, closing application");

                var closeApplicationService = ServiceLocator.ResolveType<ICloseApplicationService>();
                await closeApplicationService.CloseAsync();
                return;
            }

            wizard.StoreShownPages(configurationService);
        }
    }

    /// <summary>
    /// Title and workspace providers need the shell to exist: the ribbon workspace provider needs
    /// the ribbon that the hook-up just before it registers.
    /// </summary>
    [Time]
    public override async Task InitializeAfterCreatingShellAsync()
    {
        InitializationHelper.Initialize<IInitializeAfterCreatingShell>();
        ShellInitializationHelper.InitializeAfterCreatingShell(ServiceLocator);

        var applicationTitleService = ServiceLocator.ResolveType<IApplicationTitleService>();
        applicationTitleService.UpdateTitle();

        await LoadWorkspaceProvidersAsync();

        // Third actions
        await InitializeHotfixesAsync("After creating shell");
    }

    /// <summary>
    /// The base Orchestra hook runs between this stage's initialisers and its hotfix pass.
    /// </summary>
    public override async Task InitializeBeforeShowingShellAsync()
    {
        InitializationHelper.Initialize<IInitializeBeforeShowingShell>();

        await base.InitializeBeforeShowingShellAsync();

        await InitializeHotfixesAsync("Before showing shell");
    }

    /// <summary>
    /// Authentication and both licence checks run with the shell visible and are awaited one after
    /// another: account, licence, then local-network licence. The rest is queued to run when the
    /// shell is activated.
    /// </summary>
    [Time]
    public override async Task InitializeAfterShowingShellAsync()
    {
        InitializationHelper.Initialize<IInitializeAfterShowingShell>();

        // Note: don't await this
        UpdateReleaseNotesAsync();

        if (ShowChangelog)
        {
            await ShowChangelogAsync();
        }

        await AuthenticateUserAsync();

        await CheckLicenseAsync();

        await CheckLicenseOnLocalNetworkAsync();

        // Must be enqueued before resuming the notification service
        ShellActivatedActionQueue.EnqueueAction(() =>
        {
            var dispatcherService = ServiceLocator.ResolveType<IDispatcherService>();
            // Resume is posted with BeginInvoke instead of called inline, for the same UI-thread
            // reason given in StartTimerForNotification.
            dispatcherService.BeginInvoke(() =>
            {
                var notificationService = ServiceLocator.ResolveType<INotificationService>();
                notificationService.Resume();
            });
        });

        // The instance lock taken in the first stage is released only after LoadProjectAsync has
        // finished.
        ShellActivatedActionQueue.EnqueueAction(async () =>
        {
            var applicationInstanceService = ServiceLocator.ResolveType<IApplicationInstanceService>();
            await LoadProjectAsync();
            applicationInstanceService?.Unlock();
        });

        // Scheduling is started by the last queued action, and the scheduler's summary goes to the
        // debug log.
        ShellActivatedActionQueue.EnqueueAction(() =>
        {
            var schedulingService = ServiceLocator.ResolveType<ISchedulingService>();
            schedulingService.Start();
            var summary = schedulingService.GetSummary();
            Log.Debug(summary);
        });
    }

    /// <summary>
    /// Collects the items of every registered changelog provider and shows them in one message;
    /// nothing is shown when there are no items.
    /// </summary>
    protected virtual async Task ShowChangelogAsync()
    {
        var changelogItems = new List<Orchestra.Changelog.ChangelogItem>();
        foreach (var changelogProvider in ServiceLocator.ResolveTypes<Orchestra.Changelog.ChangelogProviderBase>())
        {
            changelogItems.AddRange(await changelogProvider.GetChangelogAsync());
        }

        if (changelogItems.Count == 0)
        {
            return;
        }

        var messageService = ServiceLocator.ResolveType<IMessageService>();
        await messageService.ShowAsync(string.Join(Environment.NewLine, changelogItems.Select(x => $"{x.Type} - {x.Group}: {x.Name} - {x.Description}")), "Changelog");
    }

    /// <summary>
    /// Empty in the base. It runs in the first stage, after the headless notification registration
    /// and before the base Orchestra initialisation, so registrations made here are visible to
    /// every later stage.
    /// </summary>
    protected virtual void RegisterTypes(IServiceLocator serviceLocator)
    {
    }

    /// <summary>
    /// Resolves the command manager and hands it to the overridable overload below.
    /// </summary>
    private void InitializeCommands()
    {
        var commandManager = ServiceLocator.ResolveType<ICommandManager>();

        InitializeCommands(commandManager);
    }

    /// <summary>
    /// Overrides that add commands should call this base method to keep the application, settings,
    /// logging, status bar, undo and redo, edit and project commands.
    /// </summary>
    protected virtual void InitializeCommands(ICommandManager commandManager)
    {
        Log.Info("Initializing commands");

        commandManager.CreateCommandWithGesture(typeof(AppCommands.Application), nameof(AppCommands.Application.Exit));
        commandManager.CreateCommandWithGesture(typeof(AppCommands.Application), nameof(AppCommands.Application.Restart));
        commandManager.CreateCommandWithGesture(typeof(AppCommands.Application), nameof(AppCommands.Application.CheckForUpdates));
        commandManager.CreateCommandWithGesture(typeof(AppCommands.Application), nameof(AppCommands.Application.GenerateCommandLine));
        commandManager.CreateCommandWithGesture(typeof(AppCommands.Application), nameof(AppCommands.Application.About));
        commandManager.CreateCommandWithGesture(typeof(AppCommands.Application), nameof(AppCommands.Application.FileAssociation));
        commandManager.CreateCommandWithGesture(typeof(AppCommands.FeatureToggles), nameof(AppCommands.FeatureToggles.Manage));
        commandManager.CreateCommandWithGesture(typeof(AppCommands.Logging), nameof(AppCommands.Logging.ShowLogViewer));
        commandManager.CreateCommandWithGesture(typeof(AppCommands.Settings), nameof(AppCommands.Settings.General));
        commandManager.CreateCommandWithGesture(typeof(AppCommands.StatusBar), nameof(AppCommands.StatusBar.CopyVersion));
        commandManager.CreateCommandWithGesture(typeof(AppCommands.Memento), nameof(AppCommands.Memento.Undo));
        commandManager.CreateCommandWithGesture(typeof(AppCommands.Memento), nameof(AppCommands.Memento.Redo));
        commandManager.CreateCommandWithGesture(typeof(AppCommands.Edit), nameof(AppCommands.Edit.FindReplace));
        commandManager.CreateCommandWithGesture(typeof(AppCommands.Project), nameof(AppCommands.Project.Close));
    }

    /// <summary>
    /// Acceptance is read from the roaming value Eula.AcceptedEula; when it is true the dialog is
    /// skipped. When the dialog returns false, a close is requested.
    /// </summary>
    protected virtual async Task CheckEulaAsync()
    {
        var configurationService = ServiceLocator.ResolveType<IConfigurationService>();

        var acceptedEula = configurationService.GetRoamingValue<bool>("Eula.AcceptedEula");
        if (acceptedEula)
        {
            Log.Debug($"Already accepted eula, no need to show it");

            return;
        }

        var uiVisualizerService = ServiceLocator.ResolveType<IUIVisualizerService>();
        var success = await uiVisualizerService.ShowDialogAsync<ViewModels.EulaViewModel>();
        if (success == false)
        {
            Log.Error($"Eula not accepted by user, closing application");

            var closeApplicationService = ServiceLocator.ResolveType<ICloseApplicationService>();
            await closeApplicationService.CloseAsync();
        }
    }

    /// <summary>
    /// Replaces the process-wide ServicePointManager protocol set, leaving only TLS 1.2 and TLS 1.3
    /// enabled.
    /// </summary>
    protected virtual async Task InitializeHttpSecurityAsync()
    {
        Log.Debug("Ensuring allowed security protocols: Tls 1.3, Tls 1.2");
        System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;
    }

    /// <summary>
    /// A missing IAccountService is fatal and the message names the matching No-prefixed
    /// implementation. An unavailable service returns before UpdateAsync, and then neither account
    /// watcher is registered.
    /// </summary>
    [Time]
    protected virtual async Task AuthenticateUserAsync()
    {
        Log.Info("Authenticating user");

        var accountService = ServiceLocator.TryResolveType<IAccountService>();
        if (accountService is null)
        {
            var exceptionMessage = FormatExceptionForMissingType<IAccountService>();
            throw Log.ErrorAndCreateException<InvalidOperationException>(exceptionMessage);
        }

        if (!accountService.IsAvailable)
        {
            Log.Info("Account service is not available, not enabling user authentication services");
            return;
        }

        await accountService.UpdateAsync();

        ServiceLocator.RegisterTypeAndInstantiate<EnsureLicenseViaAccountWatcher>();
        ServiceLocator.RegisterTypeAndInstantiate<EnsureValidAccountWatcher>();
    }

    /// <summary>
    /// Returns a completed task when checks are skipped. Otherwise the check runs through
    /// TaskHelper.Run, away from the calling thread, and the caller awaits the returned task.
    /// </summary>
    [Time]
    protected virtual Task CheckLicenseAsync()
    {
        if (SkipLicenseChecks)
        {
            return TaskHelper.Completed;
        }

        Log.Info("Checking license");

        var licenseValidationService = ServiceLocator.TryResolveType<ILicenseValidationService>();
        if (licenseValidationService is null)
        {
            var exceptionMessage = FormatExceptionForMissingType<ILicenseValidationService>();
            throw Log.ErrorAndCreateException<InvalidOperationException>(exceptionMessage);
        }

        return TaskHelper.Run(() =>
        {
            return licenseValidationService.CheckLicenseAsync();
        });
    }

    [Time]
    protected virtual Task CheckLicenseOnLocalNetworkAsync()
    {
        if (SkipLicenseChecks)
        {
            return TaskHelper.Completed;
        }

        Log.Info("Checking license on local network");

        // Resolved without a null check: in the base order CheckLicenseAsync runs just before this
        // and has already thrown if no service is registered.
        var licenseValidationService = ServiceLocator.ResolveType<ILicenseValidationService>();

        return TaskHelper.Run(() =>
        {
            return licenseValidationService.CheckLicenseOnLocalNetworkAsync();
        });
    }

    /// <summary>
    /// Runs inside the batch of TaskHelper.RunAndWaitAsync in InitializeBeforeCreatingShellAsync.
    /// </summary>
    protected virtual void WriteVersionHistory()
    {
        var versionHistoryService = ServiceLocator.ResolveType<IVersionHistoryService>();
        versionHistoryService.LogCurrentVersion();
    }

    /// <summary>
    /// The handler is attached before UpdateReleaseHistoryAsync, so an update raised during that
    /// call opens the dialog. When the setting is off, no handler is attached but the history is
    /// still updated.
    /// </summary>
    protected virtual async Task UpdateReleaseNotesAsync()
    {
        var configurationService = ServiceLocator.ResolveType<IConfigurationService>();
        var releaseNotesService = ServiceLocator.ResolveType<IReleaseNotesService>();

        var showReleaseNotesAfterUpdate = configurationService.GetRoamingValue<bool>("General.ShowReleaseNotesAfterUpdate");
        if (showReleaseNotesAfterUpdate)
        {
            releaseNotesService.ReleaseNotesUpdated += async (sender, e) =>
            {
                var uiVisualizerService = ServiceLocator.ResolveType<IUIVisualizerService>();
                await uiVisualizerService.ShowDialogAsync<ViewModels.ReleaseNotesViewModel>();
            };
        }

        await releaseNotesService.UpdateReleaseHistoryAsync();
    }

    /// <summary>
    /// Both assignments change static defaults on UserControl, so they affect every such control
    /// created after this point, not only the ones in this shell.
    /// </summary>
    protected virtual void ImprovePerformance()
    {
        Log.Info("Improving performance");

        // Skip creating almost all validators and infobar controls
        UserControl.DefaultCreateWarningAndErrorValidatorForViewModelValue = false;
        UserControl.DefaultSkipSearchingForInfoBarMessageControlValue = true;
    }

    /// <summary>
    /// IsEnabled is forced to false in this base implementation; a subclass that wants analytics
    /// overrides this method.
    /// </summary>
    protected virtual void InitializeAnalytics()
    {
        var analyticsService = ServiceLocator.ResolveType<IAnalyticsService>();

        analyticsService.IsEnabled = false;
    }

    /// <summary>
    /// Reads _applicationInfo, so it depends on InitializeBeforeCreatingShellAsync having set it
    /// before the batch runs.
    /// </summary>
    protected virtual void InitializeAutomaticSupport()
    {
        Log.Info("Initializing automatic support");

        var automaticSupportService = ServiceLocator.ResolveType<IAutomaticSupportService>();

        automaticSupportService.SupportUrl = _applicationInfo.AutomaticSupport.SupportUrl;
    }

    /// <summary>
    /// Called twice during start-up, and the toggles are reloaded on each call. The
    /// IsTypeRegistered guard makes sure the watcher is registered and created only on the first
    /// call.
    /// </summary>
    protected virtual async Task InitializeFeatureTogglesAsync()
    {
        Log.Info("Initializing feature toggles");

        var featureToggleService = ServiceLocator.ResolveType<IFeatureToggleService>();
        await featureToggleService.InitializeAndLoadAsync();

        if (!ServiceLocator.IsTypeRegistered<BrirerenUiAppsFeatureToggleWatcher>())
        {
            ServiceLocator.RegisterTypeAndInstantiate<BrirerenUiAppsFeatureToggleWatcher>();
        }
    }

    /// <summary>
    /// Depends on _applicationInfo having been set, like the other steps that read its sections.
    /// </summary>
    protected virtual void InitializeFeedback()
    {
        Log.Info("Initializing feedback");

        var feedbackService = ServiceLocator.ResolveType<IFeedbackService>();

        feedbackService.Url = _applicationInfo.Feedback.FeedbackUrl;
    }

    /// <summary>
    /// Registers icon font families from the Fonts resource folder under several aliases. Aliases
    /// that point to one family, such as the hyphen and underscore forms, let either spelling
    /// resolve. EltaRa is registered before it is set as the default family.
    /// </summary>
    protected virtual void InitializeFonts()
    {
        FontImage.RegisterFont("EltaRa", new System.Windows.Media.FontFamily(new Uri("pack://application:,,,/Brireren.Ui;component/Resources/Fonts/", UriKind.RelativeOrAbsolute), "./#EltaRa"));
        FontImage.RegisterFont("FontAwesome", new System.Windows.Media.FontFamily(new Uri("pack://application:,,,/Brireren.Ui;component/Resources/Fonts/", UriKind.RelativeOrAbsolute), "./#FontAwesome"));
        FontImage.RegisterFont("FontAwesome4", new System.Windows.Media.FontFamily(new Uri("pack://application:,,,/Brireren.Ui;component/Resources/Fonts/", UriKind.RelativeOrAbsolute), "./#FontAwesome"));

        FontImage.RegisterFont("FontAwesome5", new System.Windows.Media.FontFamily(new Uri("pack://application:,,,/Brireren.Ui;component/Resources/Fonts/", UriKind.RelativeOrAbsolute), "./#Font Awesome 5 Pro"));
        FontImage.RegisterFont("FontAwesome5-Regular", new System.Windows.Media.FontFamily(new Uri("pack://application:,,,/Brireren.Ui;component/Resources/Fonts/", UriKind.RelativeOrAbsolute), "./#Font Awesome 5 Pro"));
        FontImage.RegisterFont("FontAwesome5_Regular", new System.Windows.Media.FontFamily(new Uri("pack://application:,,,/Brireren.Ui;component/Resources/Fonts/", UriKind.RelativeOrAbsolute), "./#Font Awesome 5 Pro"));
        FontImage.RegisterFont("FontAwesome5-Brands", new System.Windows.Media.FontFamily(new Uri("pack://application:,,,/Brireren.Ui;component/Resources/Fonts/", UriKind.RelativeOrAbsolute), "./#Font Awesome 5 Brands"));
        FontImage.RegisterFont("FontAwesome5_Brands", new System.Windows.Media.FontFamily(new Uri("pack://application:,,,/Brireren.Ui;component/Resources/Fonts/", UriKind.RelativeOrAbsolute), "./#Font Awesome 5 Brands"));

        FontImage.DefaultFontFamily = "EltaRa";
        FontImage.DefaultBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 87, 87, 87));
    }

    /// <summary>
    /// Applies all hotfixes with the provided reason to the application.
    /// </summary>
    /// <param name="reason">The reason to filter the hotfixes to.</param>
    /// <returns>A task representing the asynchronous operation.</returns>
    [Time]
    protected virtual async Task InitializeHotfixesAsync(string reason)
    {
        // Resolved on every call rather than cached, so each of the stage passes asks the locator
        // for the current hotfix service.
        var hotfixesService = ServiceLocator.ResolveType<IHotfixService>();
        await hotfixesService.ApplyHotfixesAsync(reason);
    }

    /// <summary>
    /// Resolving the workspace manager creates it ahead of its first real use. The snapshot and
    /// project watchers are created only after plugins have initialised.
    /// </summary>
    protected virtual Task InitializeAfterPluginsInstantiationAsync(IServiceLocator serviceLocator)
    {
        Log.Info("Initializing after plugins instantiation");

        // Improves performance at startup time
        ServiceLocator.ResolveType<IWorkspaceManager>();
        ServiceLocator.RegisterTypeAndInstantiate<SaveChangesWorkspaceWatcher>();

        ServiceLocator.RegisterTypeAndInstantiate<ApplicationTitleProjectWatcher>();
        ServiceLocator.RegisterTypeAndInstantiate<BusyIndicatorProjectWatcher>();
        ServiceLocator.RegisterTypeAndInstantiate<CommandsProjectWatcher>();
        ServiceLocator.RegisterTypeAndInstantiate<FailingProjectWatcher>();
        ServiceLocator.RegisterTypeAndInstantiate<LogicContextProjectWatcher>();
        // Creates, per scope, the filter and workspace services and their project watchers as tabs are added and projects activated
        ServiceLocator.ResolveType<IScopeManager>();

        ServiceLocator.RegisterTypeAndInstantiate<SnapshotNotificationsWatcher>();
        ServiceLocator.RegisterTypeAndInstantiate<LoadSnapshotsOnProjectEventsWatcher>();
        ServiceLocator.RegisterTypeAndInstantiate<SaveProjectBeforeCreatingSnapshotWatcher>();
        ServiceLocator.RegisterTypeAndInstantiate<RefreshProjectWatcher>();

        return TaskHelper.Completed;
    }

    /// <summary>
    /// The configuration initialisation service is optional and is skipped when it is not
    /// registered. The seven synchronizers are always registered and created.
    /// </summary>
    protected virtual void InitializeSettings()
    {
        Log.Info("Initializing settings");

        var serviceLocator = ServiceLocator;

        var configurationInitializationService = serviceLocator.TryResolveType<IConfigurationInitializationService>();
        configurationInitializationService?.Initialize();

        serviceLocator.RegisterTypeAndInstantiate<AnalyticsConfigurationSynchronizer>();
        serviceLocator.RegisterTypeAndInstantiate<CheckForUpdatesConfigurationSynchronizer>();
        serviceLocator.RegisterTypeAndInstantiate<ExpertModeConfigurationSynchronizer>();
        serviceLocator.RegisterTypeAndInstantiate<ThemingBaseColorSchemeConfigurationSynchronizer>();
        serviceLocator.RegisterTypeAndInstantiate<AutomaticRefreshConfigurationSynchronizer>();
        serviceLocator.RegisterTypeAndInstantiate<RememberLastProjectLocationConfigurationSynchronizer>();
        serviceLocator.RegisterTypeAndInstantiate<RecentlyUsedItemsConfigurationSynchronization>();
    }

    /// <summary>
    /// Initialises the update service with the configured channels, default channel and check
    /// default. It then sets the current channel to the one whose name matches the deployment
    /// channel, ignoring case; for example, a deployment channel of Beta selects a channel named
    /// beta.
    /// </summary>
    protected virtual void InitializeUpdates()
    {
        Log.Info("Initializing updates");

        var updateChannels = _applicationInfo.AutomaticUpdates.UpdateChannels;
        var updateService = ServiceLocator.ResolveType<IUpdateService>();
        updateService.Initialize(updateChannels, _applicationInfo.AutomaticUpdates.DefaultChannel,
            _applicationInfo.AutomaticUpdates.CheckForUpdatesDefaultValue);

        // Enforce update channel corresponding to deployment channel
        var deploymentChannel = _applicationInfo.General.DeploymentChannel;
        var channel = updateChannels.FirstOrDefault(x => x.Name.EqualsIgnoreCase(deploymentChannel.ToString()));
        if (channel is not null)
        {
            Log.Debug($"Enforcing update channel to '{channel.Name}' because current deployment channel is '{deploymentChannel}'");
            updateService.CurrentChannel = channel;
        }

        ServiceLocator.RegisterTypeAndInstantiate<LocalApplicationUpdateSourcesWatcher>().StartWatching();
    }

    /// <summary>
    /// Empty hook for subclasses; it runs after the parallel batch and before workspace
    /// initialisation.
    /// </summary>
    protected virtual Task InitializeFiltersAsync()
    {
        Log.Info("Initializing filters");

        return TaskHelper.Completed;
    }

    /// <summary>
    /// With no extensions configured, registration is skipped entirely. Otherwise the entry
    /// assembly is registered as the handler for every listed extension in a single call.
    /// </summary>
    protected virtual void InitializeFileAssociations()
    {
        var fileAssociationsInfo = _applicationInfo.FileAssociations;
        if (fileAssociationsInfo.FileExtensions.Count == 0)
        {
            return;
        }

        Log.Info("Creating file associations");

        var applicationRegistrationService = ServiceLocator.ResolveType<IApplicationRegistrationService>();
        var assembly = AssemblyHelper.GetEntryAssembly();

        var applicationInfo = new Orc.FileAssociation.ApplicationInfo(assembly);
        applicationInfo.SupportedExtensions.AddRange(fileAssociationsInfo.FileExtensions);

        applicationRegistrationService.RegisterApplication(applicationInfo);
    }

    /// <summary>
    /// Empty hook for subclasses; it runs just before the initial analytics are sent.
    /// </summary>
    protected virtual Task InitializeWorkspacesAsync()
    {
        Log.Info("Initializing workspace management");

        return TaskHelper.Completed;
    }

    /// <summary>
    /// Feature toggle values are always sent. Configuration values are sent only when the
    /// overridable list is not empty, so an override that returns an empty list sends none.
    /// </summary>
    protected async Task SendInitialAnalyticsAsync()
    {
        var analyticsService = ServiceLocator.ResolveType<IAnalyticsService>();

        await analyticsService.SendFeatureToggleValuesAsync();

        var configurationValues = await GetConfigurationValuesForAnalyticsAsync();
        if (configurationValues.Count > 0)
        {
            await analyticsService.SendConfigurationValuesAsync(configurationValues.ToArray());
        }
    }

    /// <summary>
    /// Overrides can call this base and append entries, or return an empty list so that
    /// SendInitialAnalyticsAsync sends no configuration values.
    /// </summary>
    protected virtual async Task<List<ConfigurationAnalyticsValue>> GetConfigurationValuesForAnalyticsAsync()
    {
        return new List<ConfigurationAnalyticsValue>
        {
            new ConfigurationAnalyticsValue(ConfigurationContainer.Roaming, "General.AutomaticProjectRefreshOption", "EnabledWithPrompting"),
            new ConfigurationAnalyticsValue(ConfigurationContainer.Roaming, "General.EnableAnalytics", false),
            new ConfigurationAnalyticsValue(ConfigurationContainer.Roaming, "General.IsExpertMode", default(bool)),
            new ConfigurationAnalyticsValue(ConfigurationContainer.Roaming, "General.RememberLastProjectLocation", true),
            new ConfigurationAnalyticsValue(ConfigurationContainer.Roaming, "General.ShowReleaseNotesAfterUpdate", false),
            new ConfigurationAnalyticsValue(ConfigurationContainer.Roaming, "General.TrackWorkspaceChanges", true),
            new ConfigurationAnalyticsValue(ConfigurationContainer.Roaming, "General.TrackWorkspaceChanges", true),
        };
    }

    /// <summary>
    /// Adds the ribbon workspace provider when the ribbon hook-up registered a ribbon; it runs after
    /// the shell is created and before that stage's hotfix pass.
    /// </summary>
    protected virtual async Task LoadWorkspaceProvidersAsync()
    {
        Log.Debug("Loading workspace providers");

        if (ServiceLocator.IsTypeRegistered<Fluent.Ribbon>())
        {
            await ServiceLocator.ResolveType<IWorkspaceManager>().AddProviderAsync(TypeFactory.CreateInstance<RibbonWorkspaceProvider>());
        }
    }

    /// <summary>
    /// Does nothing in the base class. The queued shell-activated action unlocks the instance only
    /// once the task returned here completes, so an override should finish loading before its task
    /// completes.
    /// </summary>
    protected virtual Task LoadProjectAsync()
    {
        return TaskHelper.Completed;
    }

    /// <summary>
    /// Resumes notifications through a deferred dispatcher call, the same steps that the first
    /// shell-activated action performs.
    /// </summary>
    private void StartTimerForNotification()
    {
        var dispatcherService = ServiceLocator.ResolveType<IDispatcherService>();

        // Must be async, otherwise "this" will run on the UI thread and
        // MessageNotificationService.Initialize will deadlock since it awaits a service that uses
        // Invoke which is blocked since the UI thread is working on this.
        dispatcherService.BeginInvoke(() =>
        {
            var notificationService = ServiceLocator.ResolveType<INotificationService>();
            notificationService.Resume();
        });
    }

    /// <summary>
    /// Format an exception message explaining that a certain service needs to be registered.
    /// </summary>
    /// <typeparam name="T">Type of the service that needs to be registered.</typeparam>
    /// <returns>The formatted message.</returns>
    private static string FormatExceptionForMissingType<T>()
    {
        var type = typeof(T).Name;

        var implementation = type;
        if (implementation.StartsWith("I"))
        {
            implementation = implementation.Substring(1);
        }

        var message = $"An implementation of {type} must be registered in order to use this ApplicationInitializationService. If there is no need to use this feature, use the No{implementation}. If you have registered an implementation but still see this message, make sure that the service can be instantiated. It might be possible that you need to instantiate the service manually and register the instance.";
        return message;
    }

    /// <summary>
    /// Performs the same load-then-unlock sequence as the second shell-activated action, as an
    /// async void method.
    /// </summary>
    private async void StartLoadingProject()
    {
        var applicationInstanceService = ServiceLocator.ResolveType<IApplicationInstanceService>();

        await LoadProjectAsync();

        applicationInstanceService?.Unlock();
    }

    /// <summary>
    /// Performs the same start-and-log sequence as the last shell-activated action.
    /// </summary>
    private void StartScheduling()
    {
        var schedulingService = ServiceLocator.ResolveType<ISchedulingService>();

        schedulingService.Start();

        var summary = schedulingService.GetSummary();
        Log.Debug(summary);
    }
}
