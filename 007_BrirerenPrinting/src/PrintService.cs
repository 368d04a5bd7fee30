/*
 * Prints a job through the adapter of the printer chosen in the context's settings, while a
 * progress window runs on its own STA thread. PrintAsync creates one PrintProgress, hands it to
 * the window thread and to the adapter, awaits the adapter, and then marks the progress complete.
 * If the progress was canceled by then, it asks the adapter to cancel the job. The PrintProgress
 * object is the only state shared between the printing code and the window thread. Errors from
 * printing are logged rather than rethrown, and the elapsed time is always logged.
 */
namespace Brireren.Printing
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using Catel;
    using Catel.Logging;
    using Catel.MVVM;
    using Catel.Windows;

    public partial class PrintService : IPrintService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(PrintService));

        private readonly IViewModelFactory _viewModelFactory;

        public PrintService(IViewModelFactory viewModelFactory)
        {
            Argument.IsNotNull(() => viewModelFactory);

            _viewModelFactory = viewModelFactory;
        }

        public virtual async Task PrintAsync(PrintContext printContext)
        {
            var methodTimerStopwatch = Stopwatch.StartNew();
            try
            {
                Argument.IsNotNull(() => printContext);

                Log.Info($"Printing '{printContext.Resources.Count}' resources");

                var printerAdapter = printContext.Settings.Printer.Adapter;

                var printProgress = new PrintProgress(printContext);
                // Each resource counts as one page, so five resources give TotalPages 5.
                printProgress.TotalPages = printContext.Resources.Count;

                Log.Debug("  Start printing document");

                try
                {
                    // The window thread starts before the adapter is awaited, so progress is
                    // visible while printing runs.
                    ShowPrintProgressWindowInSeparateThread(printProgress);

                    await printerAdapter.PrintAsync(printContext, printProgress);

                    printProgress.Complete();

                    // Cancellation is checked only after the adapter returns, so a canceled job is
                    // cancelled at the adapter after PrintAsync on the adapter has finished.
                    if (printProgress.IsCanceled)
                    {
                        await printerAdapter.CancelPrintJobAsync(printContext);
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from the adapter or from cancelling are swallowed here, so
                    // callers never see a printing failure.
                    Log.Error(ex, "Something happened while printing");
                }
                finally
                {
                    // Runs even when the adapter throws, so the progress is always marked
                    // complete.
                    printProgress.Complete();
                }

                Log.Debug("Printed resources, running forced garbage collection now");

                // The collect, wait for finalizers, collect sequence lets a second pass reclaim
                // objects whose finalizers ran in the first.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();

                Log.Info("Finished printing");
            }
            finally
            {
                methodTimerStopwatch.Stop();
                // Sits in the outer finally, so the timing is logged even when the argument check
                // throws.
                MethodTimeLogger.Log(typeof(PrintService).GetMethod(nameof(PrintAsync), new[] { typeof(PrintContext) }), methodTimerStopwatch.ElapsedMilliseconds, null);
            }
        }

        protected virtual void ShowPrintProgressWindowInSeparateThread(PrintProgress printProgress)
        {
            // With no active window, the handle stays zero and the center stays at (0, 0).
            var activeWindow = Application.Current.GetActiveWindow();
            var activeWindowHandle = IntPtr.Zero;
            var center = new Point();

            if (activeWindow is not null)
            {
                activeWindowHandle = activeWindow.GetWindowHandle();
                // The center is the middle of the active window, taken from its Left/Top plus half
                // its actual size, and is handed to the window thread.
                center = new Point(activeWindow.Left + activeWindow.ActualWidth / 2,
                    activeWindow.Top + activeWindow.ActualHeight / 2);
            }

            // Set the first time CurrentPage or IsCompleted changes, and passed to the window
            // thread with the owner handle and center.
            var readyToShowMre = new ManualResetEvent(false);

            // Declared as null first so the lambda below can refer to the handler and unsubscribe
            // it. After the first relevant change it removes itself, so the event is set at most
            // once through this path.
            PropertyChangedEventHandler readyForActionHandler = null;
            var notifyProgressWindow = new Action(() =>
            {
                readyToShowMre.Set();
                printProgress.PropertyChanged -= readyForActionHandler;
            });
            readyForActionHandler = (sender, e) =>
            {
                if (e.HasPropertyChanged(nameof(PrintProgress.CurrentPage)) ||
                    e.HasPropertyChanged(nameof(PrintProgress.IsCompleted)))
                {
                    notifyProgressWindow();
                }
            };

            printProgress.PropertyChanged += readyForActionHandler;

            var thread = new Thread(() => ThreadInner(printProgress, readyToShowMre, activeWindowHandle, center));
            thread.Name = "Print progress window thread";
            // WPF windows need an STA thread to run on.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }
    }
}
