/*
 * Makes sure that unhandled, dispatcher-unhandled and unobserved task exceptions appear in the log
 * at least once. It keeps a rolling queue of the latest error and warning log messages. When an
 * exception arrives, its message is searched for in that queue, and a new error is written only if
 * no recent message contains it. The queue is locked because log messages and exceptions can
 * arrive on different threads.
 */
namespace Brireren
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Windows.Threading;
    using Catel.Logging;

    public class LogUnhandledExceptionWatcher
    {
        #region Fields
        /// <summary>
        /// Holds the text of the latest error and warning messages, oldest first. It is shared by
        /// the log handler and LogIfRequired and is only touched under a lock on itself.
        /// </summary>
        private readonly Queue<string> _lastLogMessages = new();

        private static readonly ILog Log = LogManager.GetLogger(typeof(LogUnhandledExceptionWatcher));
        #endregion

        #region Constructors
        public LogUnhandledExceptionWatcher()
        {
            // With 15, the oldest message is dropped when the 16th qualifying message arrives.
            MaxLogMessagesQueue = 15;

            IsEnabled = true;

            AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
            // Dispatcher.CurrentDispatcher is the dispatcher of the constructing thread, so this
            // instance must be created on the UI thread to see UI exceptions.
            Dispatcher.CurrentDispatcher.UnhandledException += OnDispatcherUnhandledException;
            TaskScheduler.UnobservedTaskException += OnUnobservedTaskException;
            LogManager.LogMessage += OnLogManagerLogMessage;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the max log messages queue.
        /// </summary>
        /// <value>The max log messages queue.</value>
        public int MaxLogMessagesQueue { get; set; }

        /// <summary>
        /// Gets or sets whether to handle exceptions or not. The default value is <c>true</c>.
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        public bool IsEnabled { get; set; }
        #endregion

        #region Methods
        private async void OnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            try
            {
                LogIfRequired("Unobserved", e.Exception);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        private async void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Set before logging and regardless of IsEnabled, so WPF does not treat the exception
            // as fatal.
            e.Handled = true;

            try
            {
                LogIfRequired("Dispatcher unhandled", e.Exception);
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
                // If ExceptionObject is not an Exception, the cast yields null and LogIfRequired
                // ignores it.
                LogIfRequired("Unhandled", e.ExceptionObject as Exception);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        private async void OnLogManagerLogMessage(object sender, LogMessageEventArgs e)
        {
            // Only errors and warnings are remembered, so info and debug messages never count as
            // having logged an exception.
            if (e.LogEvent != LogEvent.Error && e.LogEvent != LogEvent.Warning)
            {
                return;
            }

            // When Catel's own logging is set to be ignored, its messages are not kept, so
            // exceptions that only Catel logged are still reported here.
            if (e.Log.IsCatelLogging && LogManager.IgnoreCatelLogging == true)
            {
                return;
            }

            lock (_lastLogMessages)
            {
                _lastLogMessages.Enqueue(e.Message);

                // A loop rather than a single dequeue also trims correctly after
                // MaxLogMessagesQueue is lowered at runtime; with 0, the queue always ends up
                // empty.
                while (_lastLogMessages.Count > MaxLogMessagesQueue)
                {
                    _lastLogMessages.Dequeue();
                }
            }
        }

        private void LogIfRequired(string category, Exception ex)
        {
            if (ex is null)
            {
                return;
            }

            if (!IsEnabled)
            {
                return;
            }

            var exceptionMessage = ex.Message;
            lock (_lastLogMessages)
            {
                foreach (var logMessage in _lastLogMessages)
                {
                    // The match is on substrings. With a recent entry "Failed to save: Access
                    // denied" and an exception message "Access denied", nothing new is logged.
                    if (logMessage.Contains(exceptionMessage))
                    {
                        return;
                    }
                }
            }

            // This error itself passes through OnLogManagerLogMessage into the queue. The same
            // exception message is therefore suppressed while that entry stays among the last
            // MaxLogMessagesQueue messages.
            Log.Error($"{category} exception not found in log: {exceptionMessage}");
        }
        #endregion
    }
}
