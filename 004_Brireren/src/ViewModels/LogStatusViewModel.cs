/*
 * Shows in the status bar whether an error or a warning was logged recently. Errors take
 * precedence over warnings, and Info is shown when neither applies. The last time each level was
 * seen is recorded from LogManager's message event. Update re-evaluates against a time window and
 * confirms against the log viewer listener's entries. While an error or warning is shown, a
 * 5-second dispatcher timer keeps calling Update until the status falls back to Info. ShowLog
 * activates or opens the log view.
 */
namespace Brireren.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Threading;
    using Catel;
    using Catel.Data;
    using Catel.Logging;
    using Catel.MVVM;
    using Catel.Services;
    using Orc.Controls;
    using Orchestra;
    using Orchestra.Services;

    /// <summary>
    /// UserControl view model.
    /// </summary>
    public class LogStatusViewModel : ViewModelBase
    {
        #region Fields
        private readonly IViewActivationService _viewActivationService;
        private readonly LogViewerLogListener _logViewerLogListener;
        /// <summary>
        /// Holds the last time each log level was seen. DateTime.MinValue means not seen, or
        /// cleared because the listener no longer holds entries of that level.
        /// </summary>
        private readonly Dictionary<LogEvent, DateTime> _logEventTimes = new Dictionary<LogEvent, DateTime>();
        /// <summary>
        /// Runs only while Update is showing an error or a warning. Update stops it first and
        /// restarts it only on those paths.
        /// </summary>
        private readonly DispatcherTimer _dispatcherTimer = new DispatcherTimer();
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="LogStatusViewModel" /> class.
        /// </summary>
        /// <exception cref="ArgumentNullException">The <paramref name="viewActivationService" /> is <c>null</c>.</exception>
        public LogStatusViewModel(IViewActivationService viewActivationService)
        {
            Argument.IsNotNull(() => viewActivationService);

            _viewActivationService = viewActivationService;

            // Pre-fills every LogEvent value with MinValue, so the indexer reads in Update always
            // find their key.
            foreach (var value in Enum<LogEvent>.GetValues())
            {
                _logEventTimes[value] = DateTime.MinValue;
            }

            ShowLog = new TaskCommand(OnShowLogExecuteAsync);

            // Takes the first registered LogViewerLogListener from Catel's log manager. Its
            // entries are used to confirm an error or warning before showing it.
            _logViewerLogListener = LogManager.GetListeners().FirstOrDefault(x => x is LogViewerLogListener) as LogViewerLogListener;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the property value.
        /// </summary>
        public LogEvent LogStatus
        {
            get { return GetValue<LogEvent>(LogStatusProperty); }
            private set { SetValue(LogStatusProperty, value); }
        }

        /// <summary>
        /// Register the LogStatus property so it is known in the class.
        /// </summary>
        public static readonly PropertyData LogStatusProperty = RegisterProperty(nameof(LogStatus), typeof(LogEvent));

        /// <summary>
        /// Gets or sets the property value.
        /// </summary>
        public string LogStatusText
        {
            get { return GetValue<string>(LogStatusTextProperty); }
            private set { SetValue(LogStatusTextProperty, value); }
        }

        /// <summary>
        /// Register the LogStatusText property so it is known in the class.
        /// </summary>
        public static readonly PropertyData LogStatusTextProperty = RegisterProperty(nameof(LogStatusText), typeof(string));

        /// <summary>
        /// Gets the ShowLog command.
        /// </summary>
        public TaskCommand ShowLog { get; private set; }

        /// <summary>
        /// OnExecuteAsync is called when the command is executed.
        /// </summary>
        /// <returns>The task.</returns>
        private Task OnShowLogExecuteAsync()
        {
            return _viewActivationService.ActivateOrShowAsync<LogViewModel>();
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

            // The timer handler is attached here but the timer itself is started only by Update.
            // Update is called right away to set the initial status.
            _dispatcherTimer.Tick += OnDispatcherTimerTick;
            LogManager.LogMessage += OnLogManagerLogMessage;

            Update();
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
            // Stops the timer and detaches both handlers. LogManager.LogMessage is static and
            // would otherwise keep this view model alive.
            _dispatcherTimer.Stop();
            _dispatcherTimer.Tick -= OnDispatcherTimerTick;
            LogManager.LogMessage -= OnLogManagerLogMessage;

            await base.CloseAsync();
        }

        private void OnDispatcherTimerTick(object sender, EventArgs e)
        {
            Update();
        }

        private void OnLogManagerLogMessage(object sender, LogMessageEventArgs e)
        {
            // Only warnings and errors are recorded, each with the current time followed by an
            // immediate Update. Other levels are ignored.
            switch (e.LogEvent)
            {
                case LogEvent.Warning:
                    _logEventTimes[LogEvent.Warning] = FastDateTime.Now;
                    Update();
                    break;

                case LogEvent.Error:
                    _logEventTimes[LogEvent.Error] = FastDateTime.Now;
                    Update();
                    break;
            }
        }

        /// <summary>
        /// Works through the levels from error to warning and shows the first that is both recent
        /// and still present in the listener. Example: an error is logged at 10:00:00, so the
        /// status is Error and the timer re-runs Update every 5 seconds. At 10:01:05 the stored
        /// time is older than oldestDateToConsider and the error branch is skipped. With no recent
        /// warning, the status becomes Info and the timer stays stopped.
        /// </summary>
        private void Update()
        {
            // Stopping first means the timer runs again only if one of the branches below restarts
            // it.
            _dispatcherTimer.Stop();

            const int MinutesToMonitor = 60;

            var newIntervalSeconds = 5;
            _dispatcherTimer.Interval = TimeSpan.FromSeconds(newIntervalSeconds);

            var currentDate = FastDateTime.Now;
            // The window start lies MinutesToMonitor minutes before now.
            var oldestDateToConsider = currentDate.AddMinutes(MinutesToMonitor * -1);

            if (_logEventTimes[LogEvent.Error] >= oldestDateToConsider)
            {
                // Extra check, due to slight delay (in case it is just reset)
                var errorsOccurred = _logViewerLogListener.GetLogEntries().Any(x => x.LogEvent == LogEvent.Error);
                // If the listener holds no error entries at all, the stored time is cleared. The
                // error check is then skipped until a new error is logged.
                if (errorsOccurred)
                {
                    LogStatus = LogEvent.Error;
                    LogStatusText = "An error occurred recently";
                    _dispatcherTimer.Start();
                    return;
                }
                else
                {
                    _logEventTimes[LogEvent.Error] = DateTime.MinValue;
                }
            }

            if (_logEventTimes[LogEvent.Warning] >= oldestDateToConsider)
            {
                // Extra check, due to slight delay (in case it is just reset)
                var warningsOccurred = _logViewerLogListener.GetLogEntries().Any(x => x.LogEvent == LogEvent.Warning);
                if (warningsOccurred)
                {
                    LogStatus = LogEvent.Warning;
                    LogStatusText = "A warning occurred recently";
                    _dispatcherTimer.Start();
                    return;
                }
                else
                {
                    _logEventTimes[LogEvent.Warning] = DateTime.MinValue;
                }
            }

            // Reached when neither level is both recent and present. The timer is left stopped
            // here.
            LogStatus = LogEvent.Info;
            LogStatusText = "No errors or warnings occurred recently";
        }
        #endregion
    }
}
