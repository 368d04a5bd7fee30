/*
 * Backs the print dialog: it takes a print context and a print service, and exposes the context's
 * resource provider and settings for binding. InitializeAsync asks the provider for extra options
 * and adds those that have values to the settings. SaveAsync fetches every resource for those same
 * settings and keeps the pages the chosen range mode picks. It then puts them in the context
 * and hands the context to the print service, all inside one batch export. Both methods work on
 * the single Settings object taken from the context, so options and ranges the user edits in
 * between shape the resource request.
 */
namespace Brireren.Printing.ViewModels
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Controls;
    using Catel;
    using Catel.Data;
    using Catel.Logging;
    using Catel.MVVM;

    public class PrintViewModel : ViewModelBase
    {
        #region Fields
        private static readonly ILog Log = LogManager.GetLogger(typeof(PrintViewModel));

        private readonly IPrintService _printService;
        #endregion

        #region Constructors
        /// <summary>
        /// Both arguments are required. The provider and settings are read from the context once
        /// here, so InitializeAsync and SaveAsync always use these references; for a context titled
        /// "Report" the window title becomes "Print Report".
        /// </summary>
        public PrintViewModel(PrintContext printContext, IPrintService printService)
        {
            Argument.IsNotNull(nameof(printContext), printContext);
            Argument.IsNotNull(nameof(printService), printService);

            PrintContext = printContext;
            _printService = printService;

            Title = "Print " + printContext.Title;
            PrintResourceProvider = printContext.PrintResourceProvider;
            Settings = printContext.Settings;
        }
        #endregion

        #region Properties
        public PrintContext PrintContext { get; private set; }

        public IPrintResourceProvider PrintResourceProvider { get; private set; }

        public PrintSettings Settings { get; private set; }
        #endregion

        #region Methods
        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            var customOptions = await PrintResourceProvider.GetCustomOptionsAsync(Settings);
            // A null or empty list adds no options, and the dialog shows only the standard
            // settings.
            if (customOptions != null && customOptions.Count > 0)
            {
                foreach (var customOption in customOptions)
                {
                    // An option with no available values offers nothing to choose from, so it is
                    // logged and left out of the settings.
                    if (customOption.AvailableValues.Count == 0)
                    {
                        Log.Debug("Ignoring custom print option '{0}' because it has no values", customOption.Name);
                        continue;
                    }

                    // The provider's default wins; without one the first available value is used,
                    // so every option that is added starts with a value.
                    customOption.Value = customOption.DefaultValue ?? customOption.AvailableValues.FirstOrDefault();

                    Log.Debug("Adding custom print option '{0}'", customOption.Name);

                    Settings.CustomOptions.Add(customOption);
                }
            }
        }

        protected override async Task<bool> SaveAsync()
        {
            var resourceProvider = PrintResourceProvider;

            // The handle returned by StartBatchExport is disposed only after PrintAsync finishes,
            // so fetching the resources and printing run inside the batch.
            using (resourceProvider.StartBatchExport())
            {
                // Resources are fetched with the final settings, and the page-range logic below
                // indexes into this list.
                var resources = await resourceProvider.GetPrintResourcesAsync(Settings);

                // When no range selection is set, every page is printed.
                var selection = Settings.PageRangeSelection?.PageRangeSelection ?? PageRangeSelection.AllPages;

                Log.Debug("Setting page range selection to '{0}'", selection);

                var resourcesToPrint = new System.Collections.Generic.List<PrintResource>();

                switch (selection)
                {
                    case PageRangeSelection.AllPages:
                        resourcesToPrint.AddRange(resources);
                        break;

                    case PageRangeSelection.UserPages:
                        var userPages = Settings.PageRanges;

                        foreach (var userPage in userPages)
                        {
                            // Page numbers are 1-based and are clamped to the list. With 3
                            // resources, the range 2 to 5 gives from=1, to=2 and count=2, so pages
                            // 2 and 3 print. The reversed range 5 to 2 gives from=4, to=1 and a
                            // count clamped to 0, so it adds nothing.
                            var from = Math.Max(1, userPage.PageFrom) - 1;
                            var to = Math.Min(resources.Count, userPage.PageTo) - 1;
                            var count = Math.Max(0, to - from + 1);

                            Log.Debug("Adding page range '{0} => {1}'", from + 1, to + 1);

                            if (count > 0)
                            {
                                resourcesToPrint.AddRange(resources.GetRange(from, count));
                            }
                        }
                        break;

                    case PageRangeSelection.SelectedPages:
                        // Only resources whose Include flag is set are kept, in list order.
                        resourcesToPrint.AddRange(resources.Where(x => x.Include));
                        break;

                    case PageRangeSelection.CurrentPage:
                        // This mode is not handled, so saving with it fails with
                        // NotSupportedException before anything is printed.
                        throw new NotSupportedException();
                }

                // The picks replace whatever Resources an earlier print left in the context.
                PrintContext.Resources.Clear();
                PrintContext.Resources.AddRange(resourcesToPrint);

                // An empty selection skips the print service but still completes the save.
                if (resourcesToPrint.Any())
                {
                    await _printService.PrintAsync(PrintContext);
                }
            }

            return await base.SaveAsync();
        }
        #endregion
    }
}
