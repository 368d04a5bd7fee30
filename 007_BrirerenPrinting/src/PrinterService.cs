/*
 * Builds the list of printers the application offers, each carrying the settings a user can pick.
 * FindPrintersAsync always starts with an image printer built from fixed values. It then walks
 * every visible local and connected print queue, turns each queue's reported capabilities into
 * named choices through the shared Add helpers, and attaches a status from the status service.
 * Both paths fill the same Printer collections, so an option list is built the same way whatever
 * its source. A failure on one queue is logged and skipped, and the final list is ordered by
 * printer name.
 */
namespace Brireren.Printing
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Printing;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using Catel;
    using Catel.IoC;
    using Catel.Logging;
    using Drawing;
    using MethodTimer;

    /// <summary>
    /// The virtual builder methods let a subclass change how the image printer or a queue printer
    /// is created while reusing the shared option helpers.
    /// </summary>
    public class PrinterService : IPrinterService
    {
        #region Fields
        private static readonly ILog Log = LogManager.GetLogger(typeof(PrinterService));
        /// <summary>
        /// Used only to create the image printer adapter, so that adapter's constructor
        /// dependencies are resolved by the factory.
        /// </summary>
        private readonly ITypeFactory _typeFactory;
        /// <summary>
        /// Consulted once per queue printer, after that printer's options have been built.
        /// </summary>
        private readonly IPrinterStatusService _printerStatusService;
        #endregion

        #region Constructors
        public PrinterService(ITypeFactory typeFactory, IPrinterStatusService printerStatusService)
        {
            // Both dependencies are required; a null argument fails here instead of on first use.
            Argument.IsNotNull(() => typeFactory);
            Argument.IsNotNull(() => printerStatusService);

            _typeFactory = typeFactory;
            _printerStatusService = printerStatusService;
        }
        #endregion

        #region Methods
        [Time]
        public virtual async Task<List<Printer>> FindPrintersAsync()
        {
            // Results are collected unsorted; the image printer is added first but ends up
            // wherever its name sorts.
            var printers = new List<Printer>();

            printers.Add(await CreateImagePrinterAsync());

            // Only local queues and connections to shared printers are enumerated.
            var printServer = new LocalPrintServer();
            var queues = printServer.GetPrintQueues(new[]
            {
                EnumeratedPrintQueueTypes.Local, 
                EnumeratedPrintQueueTypes.Connections
            });

            foreach (var queue in queues)
            {
                // The try covers one queue at a time, so a queue whose capabilities or status
                // cannot be read is logged and skipped while the rest are still added.
                try
                {
                    Log.Debug($"Found printer '{queue.Name}'");

                    // Ignore hidden printers
                    if (queue.IsHidden)
                    {
                        Log.Debug("  Printer is hidden, skipping printer");
                        continue;
                    }

                    var printer = await CreateQueuePrinterAsync(printServer, queue);
                    // The builder shown here never returns null, but an override may, and such a
                    // queue is then left out of the list.
                    if (printer is not null)
                    {
                        printers.Add(printer);

                        // The printer is already in the list before its status is fetched, so if
                        // the status call throws, the printer stays listed without a status.
                        var status = await _printerStatusService.GetPrinterStatusAsync(printer);

                        printer.Status = status;
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex, $"Failed to add printer '{queue.Name}'");
                }
            }

            // Sorting uses Name only; printers with equal names keep their discovery order because
            // OrderBy is stable.
            return printers.OrderBy(x => x.Name).ToList();
        }

        /// <summary>
        /// The image printer's options are fixed instead of read from a device: no minimum margin,
        /// both orientations, the adapter's resolutions, three named paper sizes and a set of
        /// square sizes.
        /// </summary>
        protected virtual async Task<Printer> CreateImagePrinterAsync()
        {
            var adapter = _typeFactory.CreateInstanceWithParametersAndAutoCompletion<ImagePrinterAdapter>();
            var printer = new Printer(adapter);

            // With a zero minimum every margin preset passes the check, so Normal, Narrow and
            // Minimum are all offered.
            AddMarginsForPrinter(printer, new Thickness(0));
            AddImageQualitiesForPrinter(printer);
            AddPageRangeSelectionsForPrinter(printer);
            AddPageOrientationsForPrinter(printer, new List<PageOrientation>
            {
                PageOrientation.Portrait,
                PageOrientation.Landscape
            });
            // No colour or print quality list is built for this printer, so those collections stay
            // empty.
            AddResolutionsForPrinter(printer, ImagePrinterAdapter.AvailableResolutions);
            printer.PageSizes.Add(GeneratePageSize("A4", new PageMediaSize(PageMediaSizeName.ISOA4, DpiExtensions.ConvertCentimeterToDots(21d), DpiExtensions.ConvertCentimeterToDots(29.7d))));
            printer.PageSizes.Add(GeneratePageSize("A3", new PageMediaSize(PageMediaSizeName.ISOA3, DpiExtensions.ConvertCentimeterToDots(29.7d), DpiExtensions.ConvertCentimeterToDots(42d))));
            printer.PageSizes.Add(GeneratePageSize("Letter", new PageMediaSize(PageMediaSizeName.NorthAmericaLetter, DpiExtensions.ConvertCentimeterToDots(21.6d), DpiExtensions.ConvertCentimeterToDots(27.9d))));

            // Adds nine square sizes from 10x10 to 50x50 in steps of 5; for example, i = 15 gives
            // the name "15x15", with both sides converted from 15 cm.
            for (var i = 10; i <= 50; i+=5)
            {
                var name = $"{i}x{i}";
                double size = DpiExtensions.ConvertCentimeterToDots(i);

                printer.PageSizes.Add(GeneratePageSize(name, new PageMediaSize(PageMediaSizeName.Unknown, size, size)));
            }

            return printer;
        }

        [Time]
        protected virtual async Task<Printer> CreateQueuePrinterAsync(LocalPrintServer printServer, PrintQueue queue)
        {
            // IsDefault is set by comparing this queue's full name with the server's default queue
            // name, ignoring case.
            var printer = new Printer(new QueuePrinterAdapter(queue))
            {
                IsDefault = queue.FullName.EqualsIgnoreCase(printServer.DefaultPrintQueue.FullName)
            };

            // Every option list below is read from this single capabilities snapshot.
            var printCapabilities = queue.GetPrintCapabilities();

            AddPageOrientationsForPrinter(printer, printCapabilities.PageOrientationCapability);
            AddPageSizesForPrinter(printer, printCapabilities.PageMediaSizeCapability);
            // The minimum margin stays zero on all sides when the driver reports no imageable
            // area.
            Thickness margin = new Thickness(0);
            var imageableArea =  printCapabilities.PageImageableArea;
            if (imageableArea is not null)
            {
                // Imageable-area origin values are converted to centimetres and rounded to two
                // decimals before they become the minimum margin passed to the presets.
                var leftRound = Math.Round(imageableArea.OriginWidth.ConvertDipToCentimeters(), 2);
                var rightRound = leftRound;
                var topRound = Math.Round(imageableArea.OriginHeight.ConvertDipToCentimeters(), 2);
                var bottomRound = topRound;
                margin = new Thickness(leftRound, topRound, rightRound, bottomRound);
            }
            AddMarginsForPrinter(printer, margin);
            AddResolutionsForPrinter(printer, printCapabilities.PageResolutionCapability);
            AddColorsForPrinter(printer, printCapabilities.OutputColorCapability);
            AddQualitiesForPrinter(printer, printCapabilities.OutputQualityCapability);
            // Image quality and page range choices do not depend on the device, so every printer
            // gets the same lists.
            AddImageQualitiesForPrinter(printer);
            AddPageRangeSelectionsForPrinter(printer);

            return printer;
        }

        /// <summary>
        /// Only Portrait and Landscape are mapped, and any other orientation the device reports is
        /// ignored. Portrait is always added first when both are present.
        /// </summary>
        private void AddPageOrientationsForPrinter(Printer printer, IEnumerable<PageOrientation> availableOrientations)
        {
            if (availableOrientations.Any(x => x == PageOrientation.Portrait))
            {
                Log.Debug("  Portrait orientation is supported");
                printer.Orientations.Add(new PrintOrientation(PageOrientation.Portrait, "Portrait", Orientation.Portrait));
            }

            if (availableOrientations.Any(x => x == PageOrientation.Landscape))
            {
                Log.Debug("  Landscape orientation is supported");
                printer.Orientations.Add(new PrintOrientation(PageOrientation.Landscape, "Landscape", Orientation.Landscape));
            }
        }

        /// <summary>
        /// Looks for a fixed set of sizes by name fragment and adds them in the order A4, A3, A2,
        /// A1, Letter, whatever order the device lists them in. The first match for each wins, and
        /// sizes that match none are dropped.
        /// </summary>
        private void AddPageSizesForPrinter(Printer printer, IEnumerable<PageMediaSize> availablePageSizes)
        {
            // A size without a name becomes an empty string, so it never matches.
            var pageSizeA4 = availablePageSizes.FirstOrDefault(x => (x.PageMediaSizeName?.ToString() ?? string.Empty).Contains("ISOA4"));
            if (pageSizeA4 != null)
            {
                printer.PageSizes.Add(GeneratePageSize("A4", pageSizeA4));
            }

            var pageSizeA3 = availablePageSizes.FirstOrDefault(x => (x.PageMediaSizeName?.ToString() ?? string.Empty).Contains("ISOA3"));
            if (pageSizeA3 != null)
            {
                printer.PageSizes.Add(GeneratePageSize("A3", pageSizeA3));
            }

            var pageSizeA2 = availablePageSizes.FirstOrDefault(x => (x.PageMediaSizeName?.ToString() ?? string.Empty).Contains("ISOA2"));
            if (pageSizeA2 != null)
            {
                printer.PageSizes.Add(GeneratePageSize("A2", pageSizeA2));
            }

            var pageSizeA1 = availablePageSizes.FirstOrDefault(x => (x.PageMediaSizeName?.ToString() ?? string.Empty).Contains("ISOA1"));
            if (pageSizeA1 != null)
            {
                printer.PageSizes.Add(GeneratePageSize("A1", pageSizeA1));
            }

            var pageSizeLetter = availablePageSizes.FirstOrDefault(x => (x.PageMediaSizeName?.ToString() ?? string.Empty).Contains("NorthAmericaLetter"));
            if (pageSizeLetter != null)
            {
                printer.PageSizes.Add(GeneratePageSize("Letter", pageSizeLetter));
            }
        }

        /// <summary>
        /// Keeps the original media size alongside a display name and stores width and height in
        /// centimetres, rounded to one decimal; a missing width or height becomes 0.
        /// </summary>
        private PageSize GeneratePageSize(string name, PageMediaSize size)
        {
            Log.Debug($"  Found page size '{size.PageMediaSizeName}'");

            var width = Math.Round(size.Width.GetValueOrDefault().ConvertDipToCentimeters(), 1);
            var height = Math.Round(size.Height.GetValueOrDefault().ConvertDipToCentimeters(), 1);

            var pageSize = new PageSize(size, name, width, height);

            return pageSize;
        }

        /// <summary>
        /// Offers up to three presets, each kept only if it is at least the device minimum on every
        /// side.
        /// </summary>
        private void AddMarginsForPrinter(Printer printer, Thickness margin)
        {
            Log.Debug($"  Minimum page margin 'L: {margin.Left} | T: {margin.Top} | R: {margin.Right} | B: {margin.Bottom}'");

            var normalMargin = GeneratePrintMargin("Normal", margin, new Thickness(3.0));
            if (normalMargin is not null)
            {
                printer.Margins.Add(normalMargin);
            }

            var narrowMargin = GeneratePrintMargin("Narrow", margin, new Thickness(1.27));
            if (narrowMargin is not null)
            {
                printer.Margins.Add(narrowMargin);
            }

            // Minimum is compared with itself, so it is always accepted and every printer has at
            // least one margin.
            var minimumMargin = GeneratePrintMargin("Minimum", margin, margin);
            if (minimumMargin is not null)
            {
                printer.Margins.Add(minimumMargin);
            }
        }
        /// <summary>
        /// Returns null when any side of the requested margin is below the minimum. For example, a
        /// minimum top of 1.5 rejects Narrow at 1.27 but keeps Normal at 3.0.
        /// </summary>
        private PrintMargin GeneratePrintMargin(string name, Thickness minimumMargin, Thickness requestedMargin)
        {
            if (requestedMargin.Left < minimumMargin.Left ||
                requestedMargin.Right < minimumMargin.Right ||
                requestedMargin.Top < minimumMargin.Top ||
                requestedMargin.Bottom < minimumMargin.Bottom)
            {
                return null;
            }

            var margin = new PrintMargin(name, requestedMargin.Left, requestedMargin.Top, requestedMargin.Right, requestedMargin.Bottom);

            return margin;
        }

        /// <summary>
        /// Wraps each device resolution with a display name, then adds lower fallback entries and
        /// sorts the result by horizontal value.
        /// </summary>
        private void AddResolutionsForPrinter(Printer printer, IEnumerable<PageResolution> resolutions)
        {
            var resolutionsToAdd = new List<PrintResolution>();

            foreach (var resolution in resolutions)
            {
                Log.Debug($"  Found resolution '{resolution.QualitativeResolution}': '{resolution.X} x {resolution.Y}'");

                // Resolutions with no qualitative value, or one outside the four handled cases,
                // keep the name Custom.
                var name = "Custom";
                if (resolution.QualitativeResolution != null)
                {
                    switch (resolution.QualitativeResolution.Value)
                    {
                        case PageQualitativeResolution.Default:
                            name = "Default";
                            break;

                        case PageQualitativeResolution.Draft:
                            name = "Draft";
                            break;

                        case PageQualitativeResolution.Normal:
                            name = "Normal";
                            break;

                        case PageQualitativeResolution.High:
                            name = "High";
                            break;
                    }
                }

                resolutionsToAdd.Add(new PrintResolution(resolution, name, (double)resolution.X, (double)resolution.Y));
            }

            // Only X decides which entry is the highest; Y is ignored.
            var highestResolution = resolutionsToAdd.OrderByDescending(x => x.X).FirstOrDefault();
            // If the device reports no resolutions, a 600 x 600 High entry becomes the highest, so
            // the list is never empty.
            if (highestResolution is null)
            {
                // Fallback resolution for bugged/missing printers
                highestResolution = new PrintResolution(new PageResolution(600, 600, PageQualitativeResolution.Other), "High", 600, 600);
                resolutionsToAdd.Add(highestResolution);
            }

            // Add some default fallbacks, unless they are already set
            AddResolutionIfPossible(resolutionsToAdd, highestResolution, "Normal", 300.0d);
            AddResolutionIfPossible(resolutionsToAdd, highestResolution, "Low", 150.0d);

            printer.Resolutions.AddRange(resolutionsToAdd.OrderBy(x => x.X));
        }

        /// <summary>
        /// Adds the entry only when the highest X is strictly above the requested value and no
        /// entry already has that X, so a device entry of the same value keeps its own name.
        /// </summary>
        private void AddResolutionIfPossible(List<PrintResolution> resolutions, PrintResolution highestResolution, string name, double dpi)
        {
            if (highestResolution.X > dpi && !resolutions.Any(x => x.X == dpi))
            {
                var resolution = new PrintResolution(new PageResolution((int)dpi, (int)dpi, PageQualitativeResolution.Other), name, (double)dpi, (double)dpi);
                resolutions.Add(resolution);
            }
        }

        /// <summary>
        /// Adds colour modes in the fixed order Color, Grayscale, Monochrome, for those the device
        /// lists; other output colours are ignored.
        /// </summary>
        private void AddColorsForPrinter(Printer printer, IEnumerable<OutputColor> colors)
        {
            if (colors.Any(x => x == OutputColor.Color))
            {
                printer.Colors.Add(new PrintColor("Color", OutputColor.Color));
            }

            if (colors.Any(x => x == OutputColor.Grayscale))
            {
                printer.Colors.Add(new PrintColor("Grayscale", OutputColor.Grayscale));
            }

            if (colors.Any(x => x == OutputColor.Monochrome))
            {
                printer.Colors.Add(new PrintColor("Monochrome", OutputColor.Monochrome));
            }
        }

        /// <summary>
        /// Uses the same pattern for print qualities, in fixed order from Automatic to
        /// Photographic; an empty capability list leaves Qualities empty.
        /// </summary>
        private void AddQualitiesForPrinter(Printer printer, IEnumerable<OutputQuality> qualities)
        {
            if (qualities.Any(x => x == OutputQuality.Automatic))
            {
                printer.Qualities.Add(new PrintQuality("Automatic", OutputQuality.Automatic));
            }

            if (qualities.Any(x => x == OutputQuality.Draft))
            {
                printer.Qualities.Add(new PrintQuality("Draft", OutputQuality.Draft));
            }

            if (qualities.Any(x => x == OutputQuality.Normal))
            {
                printer.Qualities.Add(new PrintQuality("Normal", OutputQuality.Normal));
            }

            if (qualities.Any(x => x == OutputQuality.High))
            {
                printer.Qualities.Add(new PrintQuality("High", OutputQuality.High));
            }

            if (qualities.Any(x => x == OutputQuality.Text))
            {
                printer.Qualities.Add(new PrintQuality("Text", OutputQuality.Text));
            }

            if (qualities.Any(x => x == OutputQuality.Photographic))
            {
                printer.Qualities.Add(new PrintQuality("Photographic", OutputQuality.Photographic));
            }
        }

        /// <summary>
        /// Five fixed levels from 0 to 100 in steps of 25, identical for every printer.
        /// </summary>
        private void AddImageQualitiesForPrinter(Printer printer)
        {
            printer.ImageQualities.Add(new PrintImageQuality("Minimum", 0));
            printer.ImageQualities.Add(new PrintImageQuality("Low", 25));
            printer.ImageQualities.Add(new PrintImageQuality("Medium", 50));
            printer.ImageQualities.Add(new PrintImageQuality("High", 75));
            printer.ImageQualities.Add(new PrintImageQuality("Maximum", 100));
        }

        /// <summary>
        /// Every printer offers printing all pages or a user-chosen page range.
        /// </summary>
        private void AddPageRangeSelectionsForPrinter(Printer printer)
        {
            printer.PageRangeSelections.Add(new PrintPageRangeSelection("All pages", PageRangeSelection.AllPages));
            printer.PageRangeSelections.Add(new PrintPageRangeSelection("Custom", PageRangeSelection.UserPages));
        }
        #endregion
    }
}
