/*
 * Passes unhandled, dispatcher-unhandled and unobserved task exceptions to the exception handler
 * service, which reports them when crash reporting is not disabled. It must be created on the UI
 * thread to see that thread's dispatcher exceptions.
 */
namespace Brireren.CrashReporting
{
    using System;
    using System.Threading.Tasks;
    using System.Windows.Threading;
    using Catel;
    using Catel.Logging;

    /// <summary>
    /// The constructor subscribes to three process-wide sources of unhandled exceptions, and all of
    /// them route through one Report method to IExceptionHandlerService. The subscriptions are
    /// never removed, so each instance stays attached for the life of the app domain, and every
    /// instance reports each exception once. No handler marks its exception as handled or observed,
    /// so the default outcome of each event still follows.
    /// </summary>
    public class ReportUnhandledExceptionWatcher
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ReportUnhandledExceptionWatcher));

        private readonly IExceptionHandlerService _exceptionHandlerService;

        public ReportUnhandledExceptionWatcher(IExceptionHandlerService exceptionHandlerService)
        {
            Argument.IsNotNull(() => exceptionHandlerService);

            _exceptionHandlerService = exceptionHandlerService;

            AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
            // Dispatcher.CurrentDispatcher is the dispatcher of the thread running this
            // constructor.
            Dispatcher.CurrentDispatcher.UnhandledException += OnDispatcherUnhandledException;
            TaskScheduler.UnobservedTaskException += OnUnobservedTaskException;
        }

        private void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject is typed object; a thrown object that is not an Exception becomes
            // null here and Report ignores it.
            Report(e.ExceptionObject as Exception);
        }

        private void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            Report(e.Exception);
        }

        private void OnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            Report(e.Exception);
        }

        /// <summary>
        /// The method is async void so the event handlers need not wait. The catch keeps a failure
        /// in the reporting service from raising a new unhandled exception.
        /// </summary>
        private async void Report(Exception exception)
        {
            if (exception is null)
            {
                return;
            }

            try
            {
                await _exceptionHandlerService.HandleExceptionAsync(exception);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Failed to report unhandled exception");
            }
        }
    }
}
