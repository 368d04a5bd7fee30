/*
 * Copies the state of a PrintProgress object into bindable page counters and a status text for a
 * progress window, and passes cancel requests on to it. Property changes on the progress object
 * are handed to the given dispatcher before the counters and the status are updated. The view
 * model subscribes in InitializeAsync and unsubscribes in CloseAsync.
 */
namespace Brireren.Printing.ViewModels;

using System;
using System.Windows.Threading;
using System.Threading.Tasks;
using System.ComponentModel;
using Catel;
using Catel.Data;
using Catel.MVVM;
using Catel.Logging;
using Catel.Windows.Threading;

public class PrintProgressViewModel : ViewModelBase
{
    #region Constants
    private static readonly ILog Log = LogManager.GetLogger(typeof(PrintProgressViewModel));
    #endregion

    #region Fields
    /// <summary>
    /// Dispatcher onto which progress notifications are sent before the bound properties change.
    /// </summary>
    private readonly Dispatcher _dispatcher;
    #endregion

    #region Constructors
    public PrintProgressViewModel(Dispatcher dispatcher, PrintProgress printProgress)
    {
        Argument.IsNotNull(nameof(dispatcher), dispatcher);
        Argument.IsNotNull(nameof(printProgress), printProgress);

        _dispatcher = dispatcher;
        PrintProgress = printProgress;

        // Starting at 0 gives "Preparing..." until the first page is reported, unless the total is
        // also 0, which gives "Finalizing...".
        CurrentPage = 0;
        TotalPages = printProgress.TotalPages;
        Title = "Printing " + printProgress.PrintContext.Title;
        CanCancel = true;

        // The command is enabled while CanCancel is true.
        CancelPrinting = new(OnCancelPrintingExecuteAsync, OnCancelPrintingCanExecute);
    }
    #endregion

    #region Properties
    public PrintProgress PrintProgress { get; }

    public int CurrentPage
    {
        get { return GetValue<int>(CurrentPageProperty); }
        private set { SetValue(CurrentPageProperty, value); }
    }

    public static readonly PropertyData CurrentPageProperty = RegisterProperty(nameof(CurrentPage), typeof(int), null);

    public int TotalPages
    {
        get { return GetValue<int>(TotalPagesProperty); }
        private set { SetValue(TotalPagesProperty, value); }
    }

    public static readonly PropertyData TotalPagesProperty = RegisterProperty(nameof(TotalPages), typeof(int), null);

    public bool CanCancel
    {
        get { return GetValue<bool>(CanCancelProperty); }
        private set { SetValue(CanCancelProperty, value); }
    }

    public static readonly PropertyData CanCancelProperty = RegisterProperty(nameof(CanCancel), typeof(bool), null);

    public string Status
    {
        get { return GetValue<string>(StatusProperty); }
        private set { SetValue(StatusProperty, value); }
    }

    public static readonly PropertyData StatusProperty = RegisterProperty(nameof(Status), typeof(string), null);
    #endregion

    #region Commands
    public TaskCommand CancelPrinting { get; private set; }

    private bool OnCancelPrintingCanExecute()
    {
        return CanCancel;
    }

    private async Task OnCancelPrintingExecuteAsync()
    {
        // Only asks the progress object to cancel; the status shows "Cancelling..." once its
        // IsCanceled value is read on a later update.
        PrintProgress.Cancel();
    }
    #endregion

    protected override async Task InitializeAsync()
    {
        await base.InitializeAsync();

        // The status is computed once before subscribing, so the window shows text before any
        // notification.
        UpdateStatus();

        PrintProgress.PropertyChanged += OnPrintProgressPropertyChanged;
    }

    protected override async Task CloseAsync()
    {
        PrintProgress.PropertyChanged -= OnPrintProgressPropertyChanged;

        await base.CloseAsync();
    }

    private void OnPrintProgressPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Runs directly when already on the dispatcher thread, and is queued to it otherwise.
        _dispatcher.BeginInvokeIfRequired(() =>
        {
            // Because of the else-if, a single notification updates at most one counter.
            if (e.HasPropertyChanged(nameof(Printing.PrintProgress.CurrentPage)))
            {
                CurrentPage = PrintProgress.CurrentPage;
            }
            else if (e.HasPropertyChanged(nameof(Printing.PrintProgress.TotalPages)))
            {
                TotalPages = PrintProgress.TotalPages;
            }

            // The status is recomputed on every notification, including those for neither counter,
            // such as a cancellation.
            UpdateStatus();
        });
    }

    private void UpdateStatus()
    {
        var status = "Preparing...";

        // With 10 of 10 pages, or 0 of 0, the status is "Finalizing..."; with 3 of 10 it is
        // "Printing page 3".
        if (CurrentPage >= TotalPages)
        {
            status = "Finalizing...";
            CanCancel = false;
        }
        else if (CurrentPage > 0)
        {
            status = $"Printing page {CurrentPage}";
            CanCancel = true;
        }

        // Cancellation is checked last so that it overrides every other status.
        if (PrintProgress.IsCanceled)
        {
            status = "Cancelling...";
            CanCancel = false;
        }

        Status = status;
    }
}
