/*
 * Runs the first-run welcome wizard: the constructor picks the page sequence and the window
 * limits, and turns help on only when a support URL is set. After initialization, a help callout
 * is attached to the wizard window and a 20-second timer is started. Every page change restarts
 * that timer. If the user stays on one page long enough, the callout is shown once through the
 * callout manager, found by its name. Closing removes the event handlers and stops the timer.
 */
namespace Brireren.Wizards.Welcome.Models
{
    using System;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Threading;
    using Catel;
    using Catel.IoC;
    using Catel.Logging;
    using Catel.Services;
    using Catel.Windows;
    using Orc.Controls;
    using Orc.Squirrel;
    using Orc.Wizard;

    public class WelcomeWizard : WizardBase
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(WelcomeWizard));
        private readonly ApplicationInfo _applicationInfo;
        private readonly IProcessService _processService;
        private readonly ICalloutManager _calloutManager;
        /// <summary>
        /// Each tick means the current page has been open for a full 20 seconds without a page
        /// change. The timer keeps ticking after the callout is shown, but the flag below makes
        /// those later ticks do nothing.
        /// </summary>
        private readonly DispatcherTimer _dispatcherTimer;
        /// <summary>
        /// Keeps the callout to at most one showing for each wizard instance, however many times
        /// the timer fires.
        /// </summary>
        private bool _hasShownCallout;

        public WelcomeWizard(ITypeFactory typeFactory, ApplicationInfo applicationInfo, IUpdateService updateService,
            Brireren.Services.IAccountService accountService, IProcessService processService, ICalloutManager calloutManager)
            : base(typeFactory)
        {
            Argument.IsNotNull(() => applicationInfo);
            Argument.IsNotNull(() => updateService);
            Argument.IsNotNull(() => accountService);
            Argument.IsNotNull(() => processService);
            Argument.IsNotNull(() => calloutManager);

            _applicationInfo = applicationInfo;
            _processService = processService;
            _calloutManager = calloutManager;

            // Pages appear in the order they are added. The account, update and file-association
            // pages are added only when their conditions hold, so with none of them the wizard has
            // five pages; the licence page is removed again when licence checks are skipped.
            AddPage<WelcomeWizardPage>();
            AddPage<ThemeWizardPage>();

            if (accountService.IsAvailable)
            {
                AddPage<AccountWizardPage>();
            }

            AddPage<LicenseWizardPage>();
            AddPage<EulaWizardPage>();
            AddPage<CrashReportingWizardPage>();

            if (updateService.IsUpdateSystemAvailable)
            {
                AddPage<AutomaticUpdatesWizardPage>();
            }

            if (applicationInfo.FileAssociations.FileExtensions.Count > 0)
            {
                AddPage<FileAssociationWizardPage>();
            }

            HandleNavigationStates = false;
            MinSize = new Size(800, 600);
            MaxSize = new Size(1000, 800);
            ResizeMode = ResizeMode.CanResize;

            // Help is visible only when a non-blank support URL exists. CanShowHelp follows the
            // same value, so the help button is never live with nowhere to go.
            IsHelpVisible = !string.IsNullOrWhiteSpace(applicationInfo.AutomaticSupport?.WebSupportUrl);
            CanShowHelp = IsHelpVisible;

            _dispatcherTimer = new DispatcherTimer
            {
                Interval = TimeSpan.FromSeconds(20),
            };
        }

        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            // These subscriptions are undone in CloseAsync, so each handler added here has a
            // matching removal there.
            CurrentPageChanged += OnCurrentPageChanged;

            _dispatcherTimer.Tick += OnDispatcherTimerTick;
            // The callout has to be added to the window before a tick can ask the manager to show
            // it by name.
            CreateCallout();
            RestartCalloutTimer();
        }

        public override async Task CloseAsync()
        {
            CurrentPageChanged -= OnCurrentPageChanged;

            _dispatcherTimer.Tick -= OnDispatcherTimerTick;
            // Stopping the timer here ensures no tick, and so no callout, fires after the wizard
            // has closed.
            _dispatcherTimer.Stop();

            await base.CloseAsync();
        }

        private void OnCurrentPageChanged(object? sender, EventArgs e)
        {
            RestartCalloutTimer();
        }

        private void OnDispatcherTimerTick(object? sender, EventArgs e)
        {
            ShowCallout();
        }

        public override async Task ShowHelpAsync()
        {
            var automaticSupportWeblink = _applicationInfo.AutomaticSupport?.WebSupportUrl;
            // A missing or blank URL returns without starting anything.
            if (string.IsNullOrWhiteSpace(automaticSupportWeblink))
            {
                return;
            }

            // With UseShellExecute the operating system opens the URL in its default handler,
            // rather than treating it as a program to run.
            _processService.StartProcess(new ProcessContext
            {
                FileName = automaticSupportWeblink,
                UseShellExecute = true,
            });
        }

        private void CreateCallout()
        {
            if (!IsHelpVisible)
            {
                return;
            }

            // The active window is taken to be the wizard. The help button found in it becomes the
            // anchor for the callout.
            var mainWindow = Application.Current.GetActiveWindow();
            if (mainWindow is null)
            {
                Log.Warning("Wizard window is not found");
                return;
            }

            var helpButton = mainWindow.FindName("PART_HelpButton");
            if (helpButton is null)
            {
                Log.Warning("Wizard help button is not found");
                return;
            }

            // The callout is added into the window's root Grid. If the content is not a Grid, a
            // warning is logged and no callout is created.
            var grid = mainWindow.Content as Grid;
            if (grid is null)
            {
                Log.Warning("Wizard content grid is not found");
                return;
            }

            // CalloutName must match the name passed to ShowCallout. The callout sits 15 units
            // above the help button, stays for 30 seconds and can be closed.
            var callout = new Callout
            {
                CalloutName = "WelcomeWizard.HelpRequired",

                Title = LanguageHelper.GetString("BrirerenUi_WelcomeWizard_Callout_Title"),
                Description = LanguageHelper.GetString("BrirerenUi_WelcomeWizard_Callout_Description"),
                IsClosable = true,

                ShowTime = TimeSpan.FromSeconds(30),
                PlacementTarget = helpButton,
                Placement = PlacementMode.Top,
                VerticalOffset = 15,
                TailHorizontalAlignment = HorizontalAlignment.Center,
            };

            grid.Children.Add(callout);
        }

        private void ShowCallout()
        {
            if (_hasShownCallout)
            {
                return;
            }

            // The flag is set before showing, so a later tick returns early even if the callout is
            // still visible.
            _hasShownCallout = true;
            _calloutManager.ShowCallout("WelcomeWizard.HelpRequired");
        }

        private void RestartCalloutTimer()
        {
            // Calling Stop and then Start resets the elapsed time, so the 20 seconds always count
            // from the most recent page change.
            _dispatcherTimer.Stop();
            _dispatcherTimer.Start();
        }
    }
}
