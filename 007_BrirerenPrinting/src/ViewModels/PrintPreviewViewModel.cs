/*
 * Drives a print preview by keeping a zoom factor for the view and a list of page resources built
 * from the print settings. Changes to the settings or to any custom option restart a 500 ms timer,
 * so a burst of edits leads to one rebuild when the timer fires. Each rebuild asks the resource
 * provider for new resources inside a batch export that stays open until the next rebuild or until
 * closing. The step and wheel commands keep the factor between 0.1 and 5.0, while fit-to-page
 * computes it from the available size and the page size. Handlers are attached in InitializeAsync
 * and detached in CloseAsync.
 */
namespace Brireren.Printing.ViewModels;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Catel;
using Catel.Data;
using Catel.Logging;
using Catel.MVVM;
using Catel.Windows;
using MethodTimer;

public class PrintPreviewViewModel : ViewModelBase
{
    #region Constants
    private static readonly ILog Log = LogManager.GetLogger(typeof(PrintPreviewViewModel));
    #endregion

    #region Fields
    /// <summary>
    /// Debounce timer: each schedule call restarts it, and its tick runs one rebuild.
    /// </summary>
    private readonly DispatcherTimer _scheduleResourceUpdaterTimer;
    /// <summary>
    /// Handle returned by StartBatchExport; it is disposed before a new one is started and on
    /// close, so at most one is open.
    /// </summary>
    private IDisposable? _batchExport;
    #endregion

    #region Constructors
    public PrintPreviewViewModel(PrintContext printContext)
    {
        Argument.IsNotNull(nameof(printContext), printContext);

        PrintContext = printContext;
        Settings = printContext.Settings;
        PrintResourceProvider = printContext.PrintResourceProvider;

        // Created stopped; its Tick handler is attached only in InitializeAsync.
        _scheduleResourceUpdaterTimer = new()
        {
            Interval = TimeSpan.FromMilliseconds(500)
        };

        // A factor of 1.0 means one page centimeter per screen centimeter, in the units ZoomToFit
        // compares.
        ZoomLevel = 1.0;

        ZoomToFit = new((parameter) => OnZoomToFitExecute(parameter));
        ZoomOut = new(OnZoomOutExecute, OnZoomOutCanExecute);
        ZoomIn = new(OnZoomInExecute, OnZoomInCanExecute);
        ZoomWithDelta = new((args) => OnZoomWithDeltaExecute(args), (args) => OnZoomWithDeltaCanExecute(args));
    }
    #endregion

    #region Properties
    /// <summary>
    /// Gets or sets the value of the <see cref="PrintContext"/> property. This is a required property.
    /// </summary>
    public PrintContext PrintContext
    {
        get { return GetValue<PrintContext>(PrintContextProperty); }
        private set { SetValue(PrintContextProperty, value, validateSynchronously: true); }
    }

    public static readonly PropertyData PrintContextProperty = RegisterProperty(nameof(PrintContext), typeof(PrintContext), null);

    /// <summary>
    /// Gets the print settings.
    /// </summary>
    public PrintSettings Settings { get; }

    /// <summary>
    /// Gets or sets the value of the <see cref="PrintResourceProvider"/> property.
    /// </summary>
    public IPrintResourceProvider? PrintResourceProvider
    {
        get { return GetValue<IPrintResourceProvider?>(PrintResourceProviderProperty); }
        set { SetValue(PrintResourceProviderProperty, value, validateSynchronously: true); }
    }

    public static readonly PropertyData PrintResourceProviderProperty = RegisterProperty(nameof(PrintResourceProvider), typeof(IPrintResourceProvider), null);

    /// <summary>
    /// Gets or sets the current zoom by this factor.
    /// </summary>
    /// <value>
    /// The zoom level.
    /// </value>
    public double ZoomLevel
    {
        get { return GetValue<double>(ZoomLevelProperty); }
        set { SetValue(ZoomLevelProperty, value, validateSynchronously: true); }
    }

    public static readonly PropertyData ZoomLevelProperty = RegisterProperty(nameof(ZoomLevel), typeof(double), null);

    /// <summary>
    /// Gets or sets the current vertical offset.
    /// </summary>
    /// <value>
    /// The vertical offset.
    /// </value>
    public double VerticalOffset
    {
        get { return GetValue<double>(VerticalOffsetProperty); }
        set { SetValue(VerticalOffsetProperty, value); }
    }

    public static readonly PropertyData VerticalOffsetProperty = RegisterProperty(nameof(VerticalOffset), typeof(double), null);

    /// <summary>
    /// Gets or sets the current horizontal offset.
    /// </summary>
    /// <value>
    /// The horizontal offset.
    /// </value>
    public double HorizontalOffset
    {
        get { return GetValue<double>(HorizontalOffsetProperty); }
        set { SetValue(HorizontalOffsetProperty, value); }
    }

    public static readonly PropertyData HorizontalOffsetProperty = RegisterProperty(nameof(HorizontalOffset), typeof(double), null);

    /// <summary>
    /// Gets or sets the height of the area reserved for zooming.
    /// </summary>
    /// <value>
    /// The height of the area reserved for zooming.
    /// </value>
    public double ZoomAreaHeight
    {
        get { return GetValue<double>(ZoomAreaHeightProperty); }
        set { SetValue(ZoomAreaHeightProperty, value); }
    }

    public static readonly PropertyData ZoomAreaHeightProperty = RegisterProperty(nameof(ZoomAreaHeight), typeof(double), null);

    public bool IsBusy
    {
        get { return GetValue<bool>(IsBusyProperty); }
        private set { SetValue(IsBusyProperty, value); }
    }

    public static readonly PropertyData IsBusyProperty = RegisterProperty(nameof(IsBusy), typeof(bool), null);

    public List<PrintResource>? PrintResources
    {
        get { return GetValue<List<PrintResource>?>(PrintResourcesProperty); }
        private set { SetValue(PrintResourcesProperty, value); }
    }

    public static readonly PropertyData PrintResourcesProperty = RegisterProperty(nameof(PrintResources), typeof(List<PrintResource>), null);
    #endregion

    #region Commands
    public Command<Size> ZoomToFit { get; private set; }

    private void OnZoomToFitExecute(Size parameter)
    {
        // The page size is divided by on-screen centimeters below, so its width and height are
        // taken as centimeters.
        var pageSize = Settings.PageSize;
        if (pageSize is null)
        {
            return;
        }

        var width = parameter.Width;
        // 40 DIP of the given width and height are left unused before measuring the space.
        width -= 40;

        var height = parameter.Height;
        height -= 40;

        var screenWidthInCentimeter = width.ConvertDipToCentimeters();
        var screenHeightInCentimeter = height.ConvertDipToCentimeters();

        var xRatio = screenWidthInCentimeter / pageSize.Width;
        var yRatio = screenHeightInCentimeter / pageSize.Height;

        // The smaller ratio makes the whole page fit; for an area of 20 x 15 cm and a 21 x 29.7 cm
        // page, xRatio is about 0.95 and yRatio about 0.505, so 0.505 is used. This factor is
        // applied without the 0.1–5.0 clamp the other commands use.
        var zoomFactor = Math.Min(xRatio, yRatio);

        Log.Debug($"Computed zoom factor of '{zoomFactor}'");

        ZoomLevel = zoomFactor;
    }

    public Command ZoomOut { get; private set; }

    private bool OnZoomOutCanExecute()
    {
        // Enabled only while a step down is still possible above the 0.1 floor.
        return ZoomLevel > 0.1;
    }

    private void OnZoomOutExecute()
    {
        var newValue = ZoomLevel - 0.1;
        // The clamp lands on the floor exactly; 0.15 minus 0.1 gives 0.05, which becomes 0.1.
        ZoomLevel = Math.Max(newValue, 0.1);
    }

    public Command ZoomIn { get; private set; }

    private bool OnZoomInCanExecute()
    {
        // Enabled only while below the 5.0 ceiling.
        return ZoomLevel < 5.0;
    }

    private void OnZoomInExecute()
    {
        var newValue = ZoomLevel + 0.1;
        // 4.95 plus 0.1 gives 5.05, which becomes 5.0.
        ZoomLevel = Math.Min(newValue, 5.0);
    }

    public Command<MouseWheelEventArgs> ZoomWithDelta { get; }

    private bool OnZoomWithDeltaCanExecute(MouseWheelEventArgs args)
    {
        return ZoomLevel <= 5.0 || ZoomLevel >= 0.1;
    }

    private void OnZoomWithDeltaExecute(MouseWheelEventArgs args)
    {
        if (args.Source is not FrameworkElement child)
        {
            return;
        }

        var previousZoom = ZoomLevel;
        // Math.Sign makes every wheel event one 0.1 step, whatever the size of the delta; a delta
        // of 0 leaves the zoom as it is.
        var newZoom = ZoomLevel + (Math.Sign(args.Delta) * 0.1);
        newZoom = Math.Min(Math.Max(newZoom, 0.1), 5.0);
        ZoomLevel = newZoom;

        // Scales the offset by the zoom ratio so the same content stays at the top; an offset of
        // 300 at zoom 1.0 becomes 330 at zoom 1.1.
        var newVerticalOffset = (VerticalOffset * newZoom) / previousZoom;

        // Without an enclosing ScrollViewer, the scaled offset is applied and nothing more is
        // done.
        var scrollViewer = child.FindLogicalOrVisualAncestorByType<ScrollViewer>();
        if (scrollViewer is null)
        {
            VerticalOffset = newVerticalOffset;
            return;
        }

        var mousePostion = Mouse.GetPosition(scrollViewer);

        var height = scrollViewer.ActualHeight;

        var center = height / 2.0;
        var mouseOffset = mousePostion.Y - center;

        VerticalOffset = newVerticalOffset;
    }
    #endregion

    #region Methods
    /// <inheritdoc />
    protected override async Task InitializeAsync()
    {
        await base.InitializeAsync();

        // Only the options present at this point get a handler, and CloseAsync walks the same
        // collection to remove them.
        foreach (var customOption in Settings.CustomOptions)
        {
            customOption.PropertyChanged += OnCustomOptionPropertyChanged;
        }

        Settings.PropertyChanged += OnSettingsPropertyChanged;

        // Attached here rather than in the constructor so that CloseAsync can detach it.
        _scheduleResourceUpdaterTimer.Tick += OnScheduleResourceUpdateTimerTick;

        // Builds the first set of pages 500 ms after the preview opens.
        ScheduleResourceUpdate();
    }

    /// <inheritdoc />
    protected override async Task CloseAsync()
    {
        foreach (var customOption in Settings.CustomOptions)
        {
            customOption.PropertyChanged -= OnCustomOptionPropertyChanged;
        }

        Settings.PropertyChanged -= OnSettingsPropertyChanged;

        // The timer is stopped before the handler is removed, so a pending rebuild does not run
        // after closing.
        _scheduleResourceUpdaterTimer.Stop();
        _scheduleResourceUpdaterTimer.Tick -= OnScheduleResourceUpdateTimerTick;

        _batchExport?.Dispose();

        await base.CloseAsync();
    }

    private void OnCustomOptionPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        ScheduleResourceUpdate();
    }

    private void OnSettingsPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Changes to page ranges, range selection, the printer or a notification named
        // "PrintSettings" do not rebuild the pages; any other settings change does.
        if (e.HasPropertyChanged(nameof(PrintSettings.PageRanges)) ||
            e.HasPropertyChanged(nameof(PrintSettings.PageRangeSelection)) ||
            e.HasPropertyChanged(nameof(PrintSettings.Printer)) ||
            e.HasPropertyChanged("PrintSettings"))
        {
            // no action
            return;
        }

        ScheduleResourceUpdate();
    }

    private async void OnScheduleResourceUpdateTimerTick(object? sender, EventArgs e)
    {
        // Stopped first so that one schedule call gives exactly one rebuild.
        _scheduleResourceUpdaterTimer.Stop();

        // While a fetch is still running, the rebuild is tried again after another interval.
        if (IsBusy)
        {
            ScheduleResourceUpdate();
            return;
        }

        await UpdateResourcesAsync();
    }

    private void ScheduleResourceUpdate()
    {
        // Stopping and starting again resets the interval; changes at 0, 200 and 400 ms give one
        // rebuild near 900 ms.
        if (_scheduleResourceUpdaterTimer.IsEnabled)
        {
            _scheduleResourceUpdaterTimer.Stop();
        }

        // While closing or closed, the timer stays stopped and no rebuild is scheduled.
        if (IsClosing || IsClosed)
        {
            return;
        }

        Log.Debug("Scheduling resource update");
        _scheduleResourceUpdaterTimer.Start();
    }

    [Time]
    private async Task UpdateResourcesAsync()
    {
        // When the settings are invalid, the current resources are left untouched.
        if (!Settings.AreValid())
        {
            return;
        }

        Log.Debug("Updating print resources");

        // The current list is emptied in place before the provider check, so a missing provider
        // leaves an empty preview.
        PrintResources?.Clear();

        var resourceProvider = PrintResourceProvider;
        if (resourceProvider is null)
        {
            return;
        }

        // The previous batch export ends before a new one begins.
        if (_batchExport is not null)
        {
            _batchExport.Dispose();
            _batchExport = null;
        }

        _batchExport = resourceProvider.StartBatchExport();

        // IsBusy stays true for the whole awaited fetch and is cleared even when it fails, so the
        // tick's busy check does not postpone every later rebuild.
        IsBusy = true;
        try
        {
            var resources = await resourceProvider.GetPrintResourcesAsync(Settings);
            // A new list is assigned, so a property change is raised for PrintResources.
            PrintResources = resources.ToList();
        }
        finally
        {
            IsBusy = false;
        }

        Log.Debug($"Updated print resources, found '{PrintResources?.Count}' resources");
    }
    #endregion
}
