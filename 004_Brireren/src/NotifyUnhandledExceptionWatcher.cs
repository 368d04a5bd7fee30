/*
 * Shows an error notification that opens the log viewer. It fires when an unhandled,
 * dispatcher-unhandled or unobserved task exception occurs, and whenever any error is logged. All
 * four sources go through ShowNotificationAsync, which does nothing when disabled. Otherwise it
 * shows at most one notification per ThrottlingInterval, measured from _lastNotification. By
 * default it is enabled only in expert mode or when a debugger is attached.
 */
namespace Brireren
{
    using System;
    using System.Diagnostics;
    using System.Windows.Threading;
    using Catel;
    using Catel.Logging;
    using Catel.MVVM;
    using Orc.Notifications;
    using Brireren.Services;
    using System.Threading.Tasks;

    public class NotifyUnhandledExceptionWatcher
    {
        #region Fields
        private readonly INotificationService _notificationService;
        private readonly ICommandManager _commandManager;
        private readonly IExpertModeService _expertModeService;

        private static readonly ILog Log = LogManager.GetLogger(typeof(NotifyUnhandledExceptionWatcher));

        /// <summary>
        /// UTC time of the last notification shown. It starts at DateTime.MinValue, so the first
        /// call always passes the throttle.
        /// </summary>
        private DateTime _lastNotification;
        #endregion

        #region Constructors
        public NotifyUnhandledExceptionWatcher(INotificationService notificationService, ICommandManager commandManager, IExpertModeService expertModeService)
        {
            Argument.IsNotNull(() => notificationService);
            Argument.IsNotNull(() => commandManager);
            Argument.IsNotNull(() => expertModeService);

            _notificationService = notificationService;
            _commandManager = commandManager;
            _expertModeService = expertModeService;

            // With 30 seconds, errors at 0 s, 10 s and 35 s give notifications only at 0 s and 35
            // s.
            ThrottlingInterval = TimeSpan.FromSeconds(30);

            // Evaluated once, so a later switch of expert mode changes nothing unless IsEnabled is
            // set again.
            IsEnabled = _expertModeService.IsInExpertMode || Debugger.IsAttached;

            AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
            // Only exceptions from the dispatcher of the thread that creates this instance are
            // seen.
            Dispatcher.CurrentDispatcher.UnhandledException += OnDispatcherUnhandledException;
            TaskScheduler.UnobservedTaskException += OnUnobservedTaskException;
            LogManager.LogMessage += OnLogManagerLogMessage;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the throttling interval.
        /// </summary>
        /// <value>The throttling interval.</value>
        public TimeSpan ThrottlingInterval { get; set; }

        /// <summary>
        /// Gets or sets whether to handle exceptions or not. The default value is <c>true</c> in expert mode or when a debugger is attached.
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        public bool IsEnabled { get; set; }
        #endregion

        #region Methods
        private async void OnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            try
            {
                await ShowNotificationAsync();
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        private async void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Set before notifying and regardless of IsEnabled, so the dispatcher carries on after
            // the exception.
            e.Handled = true;

            try
            {
                await ShowNotificationAsync();
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        private void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                // This handler is not async, so it waits on the task for the notification to be
                // shown before it returns.
                Task.WaitAll(ShowNotificationAsync());
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        private async void OnLogManagerLogMessage(object sender, LogMessageEventArgs e)
        {
            // Warnings are ignored. Every logged error can trigger a notification, including
            // errors logged by the catch blocks in this class.
            if (e.LogEvent != LogEvent.Error)
            {
                return;
            }

            await ShowNotificationAsync();
        }

        private async Task ShowNotificationAsync()
        {
            if (!IsEnabled)
            {
                return;
            }

            var utcNow = FastDateTime.UtcNow;
            // Suppressed calls do not move _lastNotification, so the interval always counts from
            // the last notification actually shown.
            if (utcNow - _lastNotification < ThrottlingInterval)
            {
                return;
            }

            _lastNotification = utcNow;

            // The command is looked up by name each time; clicking the notification runs whatever
            // is registered as "Logging.ShowLogViewer".
            var notification = new ErrorNotification()
            {
                Title = "An error occurred",
                Message = "Click here to view recent log information.",
                Command = _commandManager.GetCommand("Logging.ShowLogViewer")
            };

            _notificationService.ShowNotification(notification);
        }
        #endregion
    }
}
