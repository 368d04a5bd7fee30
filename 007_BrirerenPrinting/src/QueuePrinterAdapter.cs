/*
 * Wraps one system print queue as a printer adapter whose name and status flags come straight from
 * the queue. UpdateDefaultSettingsAsync picks the printer's default choices from the queue's
 * default print ticket, matching each ticket value against options the printer already lists.
 * PrintAsync copies that ticket, overrides it with the context's settings and prints through a
 * print dialog with a paginator fed by the context and progress. CancelPrintJobAsync finds the
 * submitted job by matching its name to the context title and cancels it.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Printing;
using System.Threading.Tasks;
using Catel;
using Catel.Logging;
using Catel.Windows.Controls;
using MethodTimer;

namespace Brireren.Printing
{
    using System.Windows.Controls;

    public class QueuePrinterAdapter : IPrinterAdapter
    {
        #region Fields
        private static readonly ILog Log = LogManager.GetLogger(typeof(QueuePrinterAdapter));
        #endregion

        #region Constructors
        public QueuePrinterAdapter(PrintQueue queue)
        {
            Argument.IsNotNull(() => queue);

            Queue = queue;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Set only by the constructor, which rejects null.
        /// </summary>
        public PrintQueue Queue { get; private set; }
        public string Name => Queue.Name;
        public bool IsOffline => Queue.IsOffline;
        public bool IsBusy => Queue.IsBusy;
        public bool IsAvailable => !Queue.IsNotAvailable;
        #endregion

        #region Methods

        /// <summary>
        /// Updates the default settings as retrieved from the printer queue.
        /// </summary>
        /// <param name="printer">The printer.</param>
        [Time]
        public async Task UpdateDefaultSettingsAsync(Printer printer)
        {
            // Each ticket-driven default below is only changed when the ticket and that value
            // exist; otherwise the printer keeps its previous default.
            var defaultTicket = Queue.DefaultPrintTicket;

            if (defaultTicket?.PageOrientation != null)
            {
                printer.DefaultOrientation = printer.Orientations.FirstOrDefault(x => x.PageOrientation == defaultTicket.PageOrientation.Value);
            }

            if (defaultTicket?.PageMediaSize != null)
            {
                printer.DefaultPageSize = printer.PageSizes.FirstOrDefault(x => x.MediaSize == defaultTicket.PageMediaSize);
            }

            // Margin, resolution, image quality and page range defaults are always reassigned, and
            // become null when the printer lists no matching option.
            printer.DefaultMargin = printer.Margins.FirstOrDefault();

            // A resolution with X of 300 wins over the ticket's resolution; the ticket is
            // consulted only when none exists, and if that also finds no match the default stays
            // null.
            printer.DefaultResolution = printer.Resolutions.FirstOrDefault(x => x.X == 300);
            if (printer.DefaultResolution is null)
            {
                if (defaultTicket?.PageResolution != null)
                {
                    printer.DefaultResolution = printer.Resolutions.FirstOrDefault(x => x.Resolution == defaultTicket.PageResolution);
                }
            }

            if (defaultTicket?.OutputColor != null)
            {
                printer.DefaultOutputColor = printer.Colors.FirstOrDefault(x => x.OutputColor == defaultTicket.OutputColor);
            }

            if (defaultTicket?.OutputQuality != null)
            {
                printer.DefaultQuality = printer.Qualities.FirstOrDefault(x => x.OutputQuality == defaultTicket.OutputQuality);
            }

            // Quality 75 is preferred; otherwise the last listed option is taken, so options
            // listed as 50, 100 give 100.
            printer.DefaultImageQuality = printer.ImageQualities.FirstOrDefault(x => x.Quality == 75); // 75 is default quality
            if (printer.DefaultImageQuality is null)
            {
                printer.DefaultImageQuality = printer.ImageQualities.LastOrDefault();
            }

            // All pages is preferred, falling back to the last listed selection, or null when none
            // are listed.
            printer.DefaultPageRangeSelection = printer.PageRangeSelections.FirstOrDefault(x => x.PageRangeSelection == PageRangeSelection.AllPages);
            if (printer.DefaultPageRangeSelection is null)
            {
                printer.DefaultPageRangeSelection = printer.PageRangeSelections.LastOrDefault();
            }
        }

        public async Task PrintAsync(PrintContext printContext, PrintProgress printProgress)
        {
            var printQueue = Queue;

            Log.Debug("  Preparing print ticket");
            // Cloning keeps the queue's own default ticket unchanged, so one job's settings don't
            // carry into the next.
            var printTicket = printQueue.DefaultPrintTicket.Clone();

            Log.Debug($"    Setting page media size to '{printContext.Settings.PageSize}'");
            // Page size and orientation must be set in the context, since they are dereferenced
            // without the null checks used for resolution, colour and quality.
            printTicket.PageMediaSize = printContext.Settings.PageSize.MediaSize;

            Log.Debug($"    Setting page orientation to '{printContext.Settings.Orientation}'");
            printTicket.PageOrientation = printContext.Settings.Orientation.PageOrientation;

            var resolution = printContext.Settings.Resolution;
            // Optional settings left null keep whatever the cloned default ticket already holds.
            if (resolution is not null)
            {
                Log.Debug($"    Setting page resolution to '{resolution}'");
                printTicket.PageResolution = resolution.Resolution;
            }

            var color = printContext.Settings.Color;
            if (color is not null)
            {
                Log.Debug($"    Setting output color to '{color}'");
                printTicket.OutputColor = color.OutputColor;
            }

            var quality = printContext.Settings.Quality;
            if (quality is not null)
            {
                Log.Debug($"    Setting output quality to '{quality}'");
                printTicket.OutputQuality = quality.OutputQuality;
            }

            var printDialog = new PrintDialog
            {
                PrintQueue = printQueue,
                PrintTicket = printTicket
            };

            // The paginator is disposed only after PrintDocument returns; with no await in the
            // method, the whole print runs before the returned task completes.
            using (var paginator = new DrawingDocumentPaginator(printContext, printProgress))
            {
                printDialog.PrintDocument(paginator, printContext.Title);
            }
        }

        public async Task CancelPrintJobAsync(PrintContext printContext)
        {
            Log.Debug("Print job was canceled, finding job and cancelling it from the printer as well");

            var printQueue = Queue;
            if (printQueue is null)
            {
                return;
            }

            try
            {
                Log.Debug("Searching print job");
                var printJobInfo = FindPrintJobInfo(printContext);
                if (printJobInfo is not null)
                {
                    Log.Debug($"  Found print job '{printJobInfo.JobIdentifier}', cancelling the job");
                    // IsDeleted is read right after Cancel and either outcome simply returns; any
                    // failure from the queue is logged, not rethrown.
                    printJobInfo.Cancel();

                    if (printJobInfo.IsDeleted)
                    {
                        Log.Debug($"Print job '{printJobInfo.JobIdentifier}', is deleted");
                        return;
                    }
                }
                else
                {
                    Log.Debug("No print job found");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Failed to cancel print job");
            }
        }

        private PrintSystemJobInfo FindPrintJobInfo(PrintContext printContext)
        {
            var printQueue = Queue;
            if (printQueue is null)
            {
                return null;
            }

            var printJobInfos = printQueue.GetPrintJobInfoCollection();

            // Jobs whose name equals the context title (ordinal, case-sensitive) are ordered
            // newest first, so with two matching jobs the later-submitted one is picked; null is
            // returned when none match.
            var printSystemJobInfo = printJobInfos.AsEnumerable()
                .Where(job => job.Name.Equals(printContext.Title)).OrderByDescending(job => job.TimeJobSubmitted)
                .FirstOrDefault();

            return printSystemJobInfo;
        }
        #endregion
    }
}
