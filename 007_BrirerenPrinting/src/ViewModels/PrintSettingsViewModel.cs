/*
 * Builds the state of a print-settings screen around a PrintContext. On initialization it loads
 * the printers from the printer service, sorts them by name and subscribes to the context's
 * Settings. If no printer is set, it picks the default printer, or else the first one. Most
 * editable properties map straight onto Settings through ViewModelToModel, so edits land in the
 * context's settings. Each Settings change made while a printer is set calls FillSettingsAsync for
 * that printer, and the subscription is removed on close. The Update methods each rebuild one
 * option list from the current printer.
 */
namespace Brireren.Printing.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Printing;
    using System.Threading.Tasks;
    using Catel;
    using Catel.Collections;
    using Catel.Data;
    using Catel.Logging;
    using Catel.MVVM;

    public partial class PrintSettingsViewModel : ViewModelBase
    {
        #region Constants
        private static readonly ILog Log = LogManager.GetLogger(typeof(PrintSettingsViewModel));
        #endregion

        #region Fields
        /// <summary>
        /// Supplies the printer list, and is read only by UpdatePrintersAsync.
        /// </summary>
        private readonly IPrinterService _printerService;
        #endregion

        #region Constructors
        public PrintSettingsViewModel(PrintContext printContext, IPrinterService printerService)
        {
            Argument.IsNotNull(() => printContext);
            Argument.IsNotNull(() => printerService);

            PrintContext = printContext;
            // This is the context's own settings instance, so changes made through the mapped
            // properties are seen by every holder of the context.
            Settings = printContext.Settings;

            _printerService = printerService;
        }
        #endregion

        #region Properties
        public PrintContext PrintContext { get; private set; }

        /// <summary>
        /// With SupportIEditableObject off, Catel opens no edit session on Settings, so mapped
        /// changes are written to it directly.
        /// </summary>
        [Model(SupportIEditableObject = false)]
        public PrintSettings Settings { get; private set; }

        public List<Printer> AvailablePrinters { get; private set { field = value; RaisePropertyChanged(nameof(AvailablePrinters)); } }

        public List<PrintOrientation> AvailableOrientations { get; private set { field = value; RaisePropertyChanged(nameof(AvailableOrientations)); } }

        public List<PageSize> AvailablePageSizes { get; private set { field = value; RaisePropertyChanged(nameof(AvailablePageSizes)); } }

        public List<PrintMargin> AvailableMargins { get; private set { field = value; RaisePropertyChanged(nameof(AvailableMargins)); } }

        public List<PrintResolution> AvailableResolutions { get; private set { field = value; RaisePropertyChanged(nameof(AvailableResolutions)); } }

        public List<PrintColor> AvailableColors { get; private set { field = value; RaisePropertyChanged(nameof(AvailableColors)); } }

        public List<PrintQuality> AvailableQualities { get; private set { field = value; RaisePropertyChanged(nameof(AvailableQualities)); } }

        public List<PrintImageQuality> AvailableImageQualities { get; private set { field = value; RaisePropertyChanged(nameof(AvailableImageQualities)); } }

        public List<PrintPageRangeSelection> AvailablePageRangeSelections { get; private set { field = value; RaisePropertyChanged(nameof(AvailablePageRangeSelections)); } }

        public bool IsPageRangeAvailable { get; private set { field = value; RaisePropertyChanged(nameof(IsPageRangeAvailable)); } }

        [ViewModelToModel("Settings")]
        public Printer Printer { get; set; }

        [ViewModelToModel("Settings")]
        public List<PrintCustomOptionBase> CustomOptions { get; set; }

        [ViewModelToModel("Settings")]
        public PrintOrientation Orientation { get; set; }

        [ViewModelToModel("Settings")]
        public PageSize PageSize { get; set; }

        [ViewModelToModel("Settings")]
        public PrintMargin Margin { get; set; }

        [ViewModelToModel("Settings")]
        public PrintResolution Resolution { get; set; }

        [ViewModelToModel("Settings")]
        public PrintColor Color { get; set; }

        [ViewModelToModel("Settings")]
        public PrintQuality Quality { get; set; }

        [ViewModelToModel("Settings")]
        public PrintImageQuality ImageQuality { get; set; }

        [ViewModelToModel("Settings")]
        public PrintPageRangeSelection PageRangeSelection { get; set; }

        /// <summary>
        /// Not mapped to Settings; a change to this property calls OnPageRangeStringChanged.
        /// </summary>
        public string PageRangeString
        {
            get { return GetValue<string>(PageRangeStringProperty); }
            set { SetValue(PageRangeStringProperty, value); }
        }

        public static readonly PropertyData PageRangeStringProperty = RegisterProperty(nameof(PageRangeString), typeof(string), null, (s, e) => ((PrintSettingsViewModel)s).OnPageRangeStringChanged());

        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            // The printers must be loaded before the default selection below reads
            // AvailablePrinters.
            await UpdatePrintersAsync();

            // Subscribing before the default printer is assigned lets that assignment reach
            // OnSettingsPropertyChanged too, if it raises PropertyChanged.
            Settings.PropertyChanged += OnSettingsPropertyChanged;

            if (Settings.Printer is null)
            {
                // The default printer wins, else the first printer by name: for sorted printers
                // [A, B] with B as default, B is chosen; with no default, A is chosen. An empty
                // list leaves the printer null.
                var settingsPrinter = AvailablePrinters.FirstOrDefault(x => x.IsDefault) ?? AvailablePrinters.FirstOrDefault();
                Settings.Printer = settingsPrinter;
            }
        }

        protected override async Task CloseAsync()
        {
            // Unsubscribing first stops fills after closing, and keeps the longer-lived Settings
            // from holding a reference to this view model.
            Settings.PropertyChanged -= OnSettingsPropertyChanged;

            await base.CloseAsync();
        }

        private void OnPageRangeStringChanged()
        {
            // Runs on every edit of the text, and the parsed result replaces the previous
            // PageRanges entirely.
            Settings.PageRanges = PageRangeString.GetRanges();
        }

        private async void OnSettingsPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            var printer = Settings.Printer;

            // There is nothing to fill while no printer is chosen, for example when the service
            // found no printers.
            if (printer is null)
            {
                return;
            }

            // Any property change on Settings triggers this, not only a change of Printer.
            await FillSettingsAsync(Settings.Printer);
        }

        private async Task UpdatePrintersAsync()
        {
            // OrderBy is stable, so printers with equal names keep the order the service returned.
            var printers = await _printerService.FindPrintersAsync();

            // Sort
            AvailablePrinters = printers.OrderBy(x => x.Name).ToList();
        }

        private void UpdateOrientations()
        {
            // Each Update method assigns a fresh list, and the list is empty rather than null when
            // no printer is chosen. Replacing the instance, instead of editing it in place, lets
            // the property setter report the change.
            var items = new List<PrintOrientation>();

            var printer = Settings.Printer;
            if (printer is not null)
            {
                items.AddRange(printer.Orientations);
            }

            AvailableOrientations = items;
        }

        private void UpdatePageSizes()
        {
            var items = new List<PageSize>();

            var printer = Settings.Printer;
            if (printer is not null)
            {
                items.AddRange(printer.PageSizes);
            }

            AvailablePageSizes = items;
        }

        private void UpdateMargins()
        {
            var items = new List<PrintMargin>();

            var printer = Settings.Printer;
            if (printer is not null)
            {
                items.AddRange(printer.Margins);
            }

            AvailableMargins = items;
        }

        private void UpdateResolutions()
        {
            var items = new List<PrintResolution>();

            var printer = Settings.Printer;
            if (printer is not null)
            {
                items.AddRange(printer.Resolutions);
            }

            AvailableResolutions = items;
        }

        private void UpdateQualities()
        {
            var items = new List<PrintQuality>();

            var printer = Settings.Printer;
            if (printer is not null)
            {
                items.AddRange(printer.Qualities);
            }

            AvailableQualities = items;
        }

        private void UpdateColors()
        {
            var items = new List<PrintColor>();

            var printer = Settings.Printer;
            if (printer is not null)
            {
                items.AddRange(printer.Colors);
            }

            AvailableColors = items;
        }

        private void UpdateImageQualities()
        {
            var items = new List<PrintImageQuality>();

            var printer = Settings.Printer;
            if (printer is not null)
            {
                items.AddRange(printer.ImageQualities);
            }

            AvailableImageQualities = items;
        }

        private void UpdatePageRangeSelections()
        {
            var items = new List<PrintPageRangeSelection>();

            var printer = Settings.Printer;
            if (printer is not null)
            {
                // AddRange copies the printer's entries into a new list, so the screen's list is
                // separate from the printer's own collection.
                items.AddRange(printer.PageRangeSelections);
            }

            AvailablePageRangeSelections = items;
        }
        #endregion
    }
}
