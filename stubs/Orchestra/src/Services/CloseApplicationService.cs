// Stand-in for Orchestra's close application service, written for this project; holds only the members the project calls.
// Closing runs every close application watcher first (see CloseApplicationWatcherBase); the shell is closed only when none
// of them keeps the application open. Closing the shell window itself (its close button) goes through the same watchers.
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using Catel.Logging;

namespace Orchestra.Services
{
    public class CloseApplicationService : ICloseApplicationService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(CloseApplicationService));

        private bool _isClosing;
        private bool _isCloseApproved;

        public async Task CloseAsync()
        {
            if (_isClosing)
            {
                Log.Debug("The application is already closing");
                return;
            }

            _isClosing = true;
            try
            {
                Log.Info("Closing the application");

                if (!await CloseApplicationWatcherBase.RunClosingSequenceAsync())
                {
                    Log.Info("Closing the application was canceled");
                    return;
                }

                _isCloseApproved = true;
                await CloseShellAsync();
            }
            finally
            {
                _isClosing = false;
            }
        }

        /// <summary>
        /// Lets the close button of the shell go through the watchers.
        /// </summary>
        internal void WatchShell(Window shell)
        {
            shell.Closing += OnShellClosing;
        }

        private void OnShellClosing(object sender, CancelEventArgs e)
        {
            if (_isCloseApproved)
            {
                return;
            }

            e.Cancel = true;

            // The window cannot be closed again from within its Closing event.
            ((Window)sender).Dispatcher.BeginInvoke(new Func<Task>(CloseAsync));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static async Task CloseShellAsync()
        {
            var application = Application.Current;
            if (application is null)
            {
                Environment.Exit(0);
                return;
            }

            await application.Dispatcher.InvokeAsync(() =>
            {
                // Before the shell exists (a first-run window declined), no window's close ends the program.
                if (application.MainWindow is { IsLoaded: true } mainWindow && application.ShutdownMode == ShutdownMode.OnMainWindowClose)
                {
                    mainWindow.Close();
                }
                else
                {
                    application.Shutdown();
                }
            });
        }
    }
}
