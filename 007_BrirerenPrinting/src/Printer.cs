/*
 * Describes one printer for the dialog: its name and status, live availability read through its
 * adapter, and the page sizes, orientations, margins, resolutions, colours, qualities and page
 * range choices it supports, each with a default. The constructor only creates empty lists and
 * sets Status to Unknown, so callers fill the lists and defaults afterwards.
 */
using System.Collections.Generic;
using System.Windows.Media;
using Catel;

namespace Brireren.Printing
{
    public class Printer
    {
        /// <summary>
        /// Argument.IsNotNull throws when adapter is null, so Adapter is never null and the
        /// availability properties can read it without checks.
        /// </summary>
        public Printer(IPrinterAdapter adapter)
        {
            Argument.IsNotNull(() => adapter);

            Adapter = adapter;

            Name = adapter.Name;
            Status = PrinterStatus.Unknown;

            PageSizes = new List<PageSize>();
            Orientations = new List<PrintOrientation>();
            Margins = new List<PrintMargin>();
            Resolutions = new List<PrintResolution>();
            Colors = new List<PrintColor>();
            Qualities = new List<PrintQuality>();
            ImageQualities = new List<PrintImageQuality>();
            PageRangeSelections = new List<PrintPageRangeSelection>();
        }

        public string Name { get; private set; }

        public string FullName { get; set; }

        public string Description
        {
            get
            {
                // Maps Status to display text; Unknown and any status not listed fall through to
                // "Unknown".
                switch (Status)
                {
                    case PrinterStatus.Idle:
                        return "Idle";

                    case PrinterStatus.Printing:
                        return "Printing";

                    case PrinterStatus.Warmup:
                        return "Warming up";

                    case PrinterStatus.StoppedPrinting:
                        return "Stopped printing";

                    case PrinterStatus.Offline:
                        return "Offline";

                    default:
                        return "Unknown";
                }
            }
        }

        public PrinterStatus Status { get; set; }

        public bool IsDefault { get; set; }

        /// <summary>
        /// These read the adapter on every access, so they report its current state rather than a
        /// value stored here.
        /// </summary>
        public bool IsOffline
        {
            get { return Adapter.IsOffline; }
        }

        public bool IsBusy
        {
            get { return Adapter.IsBusy; }
        }

        public bool IsNotAvailable
        {
            get { return !Adapter.IsAvailable; }
        }

        /// <summary>
        /// Needs both a printer that is not offline and an available adapter. An offline printer
        /// whose adapter reports available therefore gives IsAvailable false, while IsNotAvailable
        /// is also false.
        /// </summary>
        public bool IsAvailable
        {
            get { return !IsOffline && Adapter.IsAvailable; }
        }

        public IPrinterAdapter Adapter { get; private set; }

        public List<PageSize> PageSizes { get; private set; }

        /// <summary>
        /// Defaults are plain references, and nothing here checks that a default is one of the
        /// items in its list.
        /// </summary>
        public PageSize DefaultPageSize { get; set; }

        public List<PrintOrientation> Orientations { get; private set; }

        public PrintOrientation DefaultOrientation { get; set; }

        public List<PrintMargin> Margins { get; private set; }

        public PrintMargin DefaultMargin { get; set; }

        public List<PrintResolution> Resolutions { get; private set; }

        public PrintResolution DefaultResolution { get; set; }

        public List<PrintColor> Colors { get; private set; }

        public PrintColor DefaultOutputColor { get; set; }

        public List<PrintQuality> Qualities { get; private set; }

        public PrintQuality DefaultQuality { get; set; }

        public List<PrintImageQuality> ImageQualities { get; private set; }

        public PrintImageQuality DefaultImageQuality { get; set; }

        public List<PrintPageRangeSelection> PageRangeSelections { get; private set; }

        public PrintPageRangeSelection DefaultPageRangeSelection { get; set; }

        public ImageSource Image { get; set; }

        /// <summary>
        /// Returns an empty string rather than null when Name is unset, so callers always get a
        /// non-null string.
        /// </summary>
        public override string ToString()
        {
            return Name ?? "";
        }
    }
}
