/*
 * Keeps a status-bar view of the current licence status and text, and of whether expert mode is
 * on. The licence values are refreshed in three places: once at initialization, on the licence
 * service's change event, and every 30 minutes from a dispatcher timer. The timer catches a status
 * that changes with time even when no event is raised. Event subscriptions and the timer start in
 * InitializeAsync and are undone in CloseAsync. A Shift-modified command opens the expert mode
 * dialog.
 */
namespace Brireren.ViewModels
{
    using System;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Threading;
    using Catel;
    using Catel.Data;
    using Catel.IoC;
    using Catel.MVVM;
    using Catel.Services;
    using Catel.Windows.Input;
    using Brireren.Licensing;
    using Brireren.Services;
    using Orc.LicenseManager;

    /// <summary>
    /// UserControl view model.
    /// </summary>
    public class LicenseStatusViewModel : ViewModelBase
    {
        #region Fields
        private readonly ILicenseService _licenseService;
        private readonly IExpertModeService _expertModeService;
        private readonly IUIVisualizerService _uiVisualizerService;
        /// <summary>
        /// Created in the constructor but started only in InitializeAsync. It ticks on the UI
        /// thread, so the bound properties can be set directly in its handler.
        /// </summary>
        private readonly DispatcherTimer _dispatcherTimer;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseStatusViewModel" /> class.
        /// </summary>
        /// <exception cref="ArgumentNullException">The <paramref name="licenseService" /> is <c>null</c>.</exception>
        public LicenseStatusViewModel(ILicenseService licenseService, IExpertModeService expertModeService, IUIVisualizerService uiVisualizerService)
        {
            Argument.IsNotNull(() => licenseService);
            Argument.IsNotNull(() => expertModeService);
            Argument.IsNotNull(() => uiVisualizerService);

            _licenseService = licenseService;
            _expertModeService = expertModeService;
            _uiVisualizerService = uiVisualizerService;

            _dispatcherTimer = new DispatcherTimer();
            // Sets a 30-minute refresh for licence info that was not announced through
            // CurrentLicenseChanged.
            _dispatcherTimer.Interval = TimeSpan.FromMinutes(30);
            _dispatcherTimer.Tick += OnDispatcherTimerTick;

            // The command can always execute. The check for the Shift key happens inside its
            // handler.
            ToggleExpertMode = new TaskCommand(OnToggleExpertModeExecuteAsync);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the property value.
        /// </summary>
        public bool IsInExpertMode
        {
            get { return GetValue<bool>(IsInExpertModeProperty); }
            private set { SetValue(IsInExpertModeProperty, value); }
        }

        /// <summary>
        /// Register the IsInExpertMode property so it is known in the class.
        /// </summary>
        public static readonly PropertyData IsInExpertModeProperty = RegisterProperty(nameof(IsInExpertMode), typeof(bool));

        /// <summary>
        /// Gets or sets the property value.
        /// </summary>
        public LicenseStatus LicenseStatus
        {
            get { return GetValue<LicenseStatus>(LicenseStatusProperty); }
            private set { SetValue(LicenseStatusProperty, value); }
        }

        /// <summary>
        /// Register the LicenseStatus property so it is known in the class.
        /// </summary>
        public static readonly PropertyData LicenseStatusProperty = RegisterProperty(nameof(LicenseStatus), typeof(LicenseStatus));

        /// <summary>
        /// Gets or sets the property value.
        /// </summary>
        public string LicenseInfo
        {
            get { return GetValue<string>(LicenseInfoProperty); }
            private set { SetValue(LicenseInfoProperty, value); }
        }

        /// <summary>
        /// Register the LicenseInfo property so it is known in the class.
        /// </summary>
        public static readonly PropertyData LicenseInfoProperty = RegisterProperty(nameof(LicenseInfo), typeof(string));

        /// <summary>
        /// Gets the ToggleExpertMode command.
        /// </summary>
        public TaskCommand ToggleExpertMode { get; private set; }

        /// <summary>
        /// OnExecuteAsync is called when the command is executed.
        /// </summary>
        /// <returns>The task.</returns>
        private async Task OnToggleExpertModeExecuteAsync()
        {
            // Returns at once unless Shift is held while the command is invoked, so a plain click
            // does nothing.
            if (!KeyboardHelper.AreKeyboardModifiersPressed(ModifierKeys.Shift))
            {
                return;
            }

            await _uiVisualizerService.ShowDialogAsync<ExpertModeViewModel>();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Called when the view model is being initialized (right after the constructor). This is the place where view model authors should load their
        /// data model (if any) and combine them with their view model.
        /// </summary>
        /// <returns>Task representing the async operation.</returns>
        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            // Subscribes before reading the current values below, so a change arriving between the
            // two steps is not lost.
            _licenseService.CurrentLicenseChanged += OnLicenseServiceCurrentLicenseChanged;
            _expertModeService.ModeChanged += OnExpertModeServiceModeChanged;

            _dispatcherTimer.Start();

            // Takes the initial value from the service. Later values come only through
            // OnExpertModeServiceModeChanged.
            IsInExpertMode = _expertModeService.IsInExpertMode;

            UpdateLicenseInfo();
        }

        /// <summary>
        /// Called when the view model is about to be closed.
        /// </summary>
        /// <returns>Task representing the async operation.</returns>
        /// <remarks>
        /// This method is called regardless of whether or not the view/window is closed automatically or manually.
        /// </remarks>
        protected override async Task CloseAsync()
        {
            // Undoes every subscription made in InitializeAsync and stops the timer. Otherwise the
            // services and the timer would keep calling into a closed view model.
            _licenseService.CurrentLicenseChanged -= OnLicenseServiceCurrentLicenseChanged;
            _expertModeService.ModeChanged -= OnExpertModeServiceModeChanged;

            _dispatcherTimer.Stop();

            await base.CloseAsync();
        }

        private void OnLicenseServiceCurrentLicenseChanged(object sender, EventArgs e)
        {
            UpdateLicenseInfo();
        }

        private void OnExpertModeServiceModeChanged(object sender, ExpertModeEventArgs e)
        {
            // Uses the value carried by the event args rather than querying the service again.
            IsInExpertMode = e.IsInExpertMode;
        }

        private void OnDispatcherTimerTick(object sender, EventArgs e)
        {
            UpdateLicenseInfo();
        }

        /// <summary>
        /// Called on initialization, on licence changes and on each timer tick. It writes both
        /// bound properties from one GetLicenseStatus call, so status and text always come from the
        /// same evaluation.
        /// </summary>
        private void UpdateLicenseInfo()
        {
            // The extension method is called in static form and returns the status and a display
            // title through out parameters. The title becomes LicenseInfo.
            LicenseServiceExtensions.GetLicenseStatus(_licenseService, out var licenseStatus, out var title);

            LicenseStatus = licenseStatus;
            LicenseInfo = title;
        }
        #endregion
    }
}
