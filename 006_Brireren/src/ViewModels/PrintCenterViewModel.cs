/*
 * Builds a print job for the ribbon's print center from whatever print provider is active. On
 * initialization and whenever the provider changes, UpdateAsync creates a fresh PrintContext, fills
 * in its custom options and lets 007's PrintSettingsViewModel pick the default printer and fill the
 * settings, which the view shows for changing. While the context or its printer is null, the Print
 * command stays disabled.
 * Printing asks the provider for all resources and narrows them by the chosen page range mode. It
 * adds the picked pages to the context and passes the context to the print service only when at
 * least one page was picked.
 */
namespace Brireren.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Controls;
    using Catel;
    using Catel.Data;
    using Catel.Logging;
    using Catel.MVVM;
    using Brireren.Printing;
    using Brireren.Printing.ViewModels;
    using Brireren.Services;

    public class PrintCenterViewModel : ViewModelBase
    {
        /// <summary>
        /// Source of the active print resource provider and of the ProviderChanged event, which
        /// this view model follows from initialization until close.
        /// </summary>
        private readonly IPrintProviderService _printProviderService;
        private readonly IPrintService _printService;
        private readonly IViewModelFactory _viewModelFactory;

        private static readonly ILog Log = LogManager.GetLogger(typeof(PrintCenterViewModel));

        #region Constructors
        public PrintCenterViewModel(IPrintProviderService printProviderService, IPrintService printService, IViewModelFactory viewModelFactory)
        {
            Argument.IsNotNull(() => printProviderService);
            Argument.IsNotNull(() => printService);
            Argument.IsNotNull(() => viewModelFactory);

            _printProviderService = printProviderService;
            _printService = printService;
            _viewModelFactory = viewModelFactory;

            // Print can run only while PrintContext and its printer are non-null, as checked by OnPrintCanExecute.
            Print = new TaskCommand(OnPrintExecuteAsync, OnPrintCanExecute);
        }
        #endregion

        #region Properties
        public PrintContext PrintContext
        {
            get { return GetValue<PrintContext>(PrintContextProperty); }
            private set { SetValue(PrintContextProperty, value); }
        }

        public static readonly PropertyData PrintContextProperty = RegisterProperty(nameof(PrintContext), typeof(PrintContext), null);

        /// <summary>
        /// The settings view model of the latest context. It is kept when the context is reset, so the view showing it never
        /// loses its view model.
        /// </summary>
        public PrintSettingsViewModel PrintSettings
        {
            get { return GetValue<PrintSettingsViewModel>(PrintSettingsProperty); }
            private set { SetValue(PrintSettingsProperty, value); }
        }

        public static readonly PropertyData PrintSettingsProperty = RegisterProperty(nameof(PrintSettings), typeof(PrintSettingsViewModel), null);
        #endregion

        #region Commands
        public TaskCommand Print { get; }

        private bool OnPrintCanExecute()
        {
            return PrintContext?.Settings.Printer is not null;
        }

        private async Task OnPrintExecuteAsync()
        {
            // The provider is fetched again here, not cached, so the export uses the provider that
            // is active at the moment of printing.
            var printResourceProvider = await _printProviderService.GetProviderAsync();

            var printSettings = PrintContext.Settings;

            // The batch export scope covers fetching the resources, the page selection and the
            // print call below, and it ends when the method returns.
            using var identifier = printResourceProvider.StartBatchExport();

            var allResources = await printResourceProvider.GetPrintResourcesAsync(printSettings);

            // With no page range selection set, every page is printed.
            var pageRangeSelection = printSettings.PageRangeSelection?.PageRangeSelection ?? PageRangeSelection.AllPages;

            Log.Debug($"Setting page range selection to '{pageRangeSelection}'");

            var resourcesToBeExported = new List<PrintResource>();

            switch (pageRangeSelection)
            {
                case PageRangeSelection.AllPages:
                    resourcesToBeExported.AddRange(allResources);
                    break;

                case PageRangeSelection.UserPages:
                    foreach (var pageRange in printSettings.PageRanges)
                    {
                        // Turns the 1-based, inclusive PageFrom..PageTo into a 0-based start and a
                        // count, clamped to the pages that exist. With 10 resources, range 3..20
                        // gives from 2, to 9 and count 8, so pages 3 to 10 are printed. Range
                        // 12..15 gives from 11, to 9 and count 0, and a reversed range such as
                        // 5..2 also gives count 0, so both are skipped. Overlapping ranges add the
                        // same page twice.
                        var pageRangeFrom = Math.Max(1, pageRange.PageFrom) - 1;
                        var pageRangeTo = Math.Min(allResources.Count, pageRange.PageTo) - 1;
                        var pageRangeCount = Math.Max(0, (pageRangeTo - pageRangeFrom) + 1);

                        Log.Debug($"Adding page range '{pageRangeFrom+1} => {pageRangeTo+1}'");

                        if (pageRangeCount > 0)
                        {
                            resourcesToBeExported.AddRange(allResources.GetRange(pageRangeFrom, pageRangeCount));
                        }
                    }
                    break;

                case PageRangeSelection.SelectedPages:
                    // Only resources whose Include flag is set are printed.
                    resourcesToBeExported.AddRange(allResources.Where(x => x.Include));
                    break;

                case PageRangeSelection.CurrentPage:
                    // CurrentPage has no handling here and throws NotSupportedException.
                    throw new NotSupportedException();
            }

            // The picked resources replace what an earlier print left in the context's Resources list.
            PrintContext.Resources.Clear();
            PrintContext.Resources.AddRange(resourcesToBeExported);

            // Nothing is sent to the print service when the selection is empty, for example when
            // every range falls outside the page count.
            if (resourcesToBeExported.Any())
            {
                await _printService.PrintAsync(PrintContext);
            }
        }
        #endregion

        #region Methods
        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            // This subscription is removed again in CloseAsync.
            _printProviderService.ProviderChanged += OnPrintProviderServiceProviderChanged;

            await UpdateAsync();
        }

        protected override async Task CloseAsync()
        {
            _printProviderService.ProviderChanged -= OnPrintProviderServiceProviderChanged;

            if (PrintSettings is not null)
            {
                await PrintSettings.CloseViewModelAsync(null);
            }

            await base.CloseAsync();
        }

        /// <summary>
        /// The handler is async void because it is an event handler, and it rebuilds the context
        /// for the new provider.
        /// </summary>
        private async void OnPrintProviderServiceProviderChanged(object sender, EventArgs e)
        {
            await UpdateAsync();
        }

        /// <summary>
        /// Clearing the context disables Print until DeterminePrintContextAsync or a provider
        /// change builds a new one.
        /// </summary>
        public void ResetPrintContext()
        {
            PrintContext = null;
        }

        public async Task DeterminePrintContextAsync()
        {
            await UpdateAsync();
        }

        private async Task UpdateAsync()
        {
            // The context stays null when no provider is active, which leaves Print disabled.
            var printContext = default(PrintContext);

            var printResourceProvider = await _printProviderService.GetProviderAsync();
            if (printResourceProvider is not null)
            {
                printContext = new PrintContext(printResourceProvider);
            }

            if (printContext is not null)
            {
                var printSettings = printContext.Settings;
                var customOptions = await printResourceProvider.GetCustomOptionsAsync(printSettings);
                if (customOptions is not null && customOptions.Count > 0)
                {
                    foreach (var customOption in customOptions)
                    {
                        // Options without any available values are dropped rather than added with
                        // an empty value.
                        if (customOption.AvailableValues.Count == 0)
                        {
                            Log.Debug($"Ignoring custom print option '{customOption.Name}' because it has no values");
                        }
                        else
                        {
                            // Pre-selects the option's default value, or the first available value
                            // when there is no default.
                            customOption.Value = customOption.DefaultValue ?? customOption.AvailableValues.FirstOrDefault();

                            Log.Debug($"Adding custom print option '{customOption.Name}'");

                            printSettings.CustomOptions.Add(customOption);
                        }
                    }
                }

                // The settings view model picks the default printer (else the first) and fills the settings for it.
                var printSettingsViewModel = _viewModelFactory.CreateViewModel<PrintSettingsViewModel>(printContext);
                await printSettingsViewModel.InitializeViewModelAsync();

                var previousPrintSettingsViewModel = PrintSettings;
                PrintSettings = printSettingsViewModel;
                if (previousPrintSettingsViewModel is not null)
                {
                    await previousPrintSettingsViewModel.CloseViewModelAsync(null);
                }
            }

            // The property is set once, after the custom options and the settings have been filled in.
            PrintContext = printContext;
        }
        #endregion
    }
}
