/*
 * The window-thread half of PrintService: waits until printing reports its first page or finishes,
 * then shows the progress window on this thread (owned by the active window, centred on it) and
 * runs the thread's dispatcher until the print job completes or the window is closed.
 */
namespace Brireren.Printing
{
    using System;
    using System.Threading;
    using System.Windows;
    using System.Windows.Interop;
    using System.Windows.Threading;
    using Catel.Logging;
    using ViewModels;
    using Views;

    public partial class PrintService
    {
        protected virtual void ThreadInner(PrintProgress printProgress, ManualResetEvent readyToShowMre, IntPtr activeWindowHandle, Point center)
        {
            readyToShowMre.WaitOne();

            if (printProgress.IsCompleted)
            {
                Log.Debug("Print job completed before the progress window was shown");
                return;
            }

            var dispatcher = Dispatcher.CurrentDispatcher;
            var viewModel = new PrintProgressViewModel(dispatcher, printProgress);
            var window = new PrintProgressWindow
            {
                DataContext = viewModel,
                WindowStartupLocation = activeWindowHandle == IntPtr.Zero ? WindowStartupLocation.CenterScreen : WindowStartupLocation.Manual,
                ShowInTaskbar = false
            };

            if (activeWindowHandle != IntPtr.Zero)
            {
                new WindowInteropHelper(window).Owner = activeWindowHandle;
                window.ContentRendered += (sender, e) =>
                {
                    window.Left = center.X - window.ActualWidth / 2;
                    window.Top = center.Y - window.ActualHeight / 2;
                };
            }
            window.Closed += (sender, e) => dispatcher.BeginInvokeShutdown(DispatcherPriority.Background);

            EventHandler<EventArgs> onCompleted = (sender, e) => dispatcher.BeginInvoke(new Action(window.Close));
            printProgress.Completed += onCompleted;

            window.Show();

            // The job may have completed while the window was being built.
            if (printProgress.IsCompleted)
            {
                window.Close();
            }

            Dispatcher.Run();

            printProgress.Completed -= onCompleted;
        }
    }
}
