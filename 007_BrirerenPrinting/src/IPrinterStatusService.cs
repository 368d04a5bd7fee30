/*
 * Asks for the live status of a Printer and defines the status values it may return. The numbering
 * starts at 1, so default(PrinterStatus), which is 0, matches no named member.
 */
namespace Brireren.Printing
{
    using System.Threading.Tasks;

    /// <summary>
    /// Service that gets the current status of the physical printer
    /// </summary>
    public interface IPrinterStatusService
    {
        /// <summary>
        /// The result is shown through PrinterStatusToImageConverter, where Other and any unnamed
        /// value show the Unknown image.
        /// </summary>
        Task<PrinterStatus> GetPrinterStatusAsync(Printer printer);
    }

    /// <summary>
    /// Enumerates the possible printer statuses reported by a printer.
    /// </summary>
    public enum PrinterStatus
    {
        /// <summary>
        /// The printer is in a state not covered by the other values.
        /// </summary>
        Other = 1,

        /// <summary>
        /// The printer status is unknown.
        /// </summary>
        Unknown = 2,

        /// <summary>
        /// The printer is currently idle.
        /// </summary>
        Idle = 3,

        /// <summary>
        /// The printer is currently printing a document.
        /// </summary>
        Printing = 4,

        /// <summary>
        /// The printer is currently warming up.
        /// </summary>
        Warmup = 5,

        /// <summary>
        /// The printer has stopped printing the current job.
        /// </summary>
        StoppedPrinting = 6,

        /// <summary>
        /// The printer is currently offline.
        /// </summary>
        Offline = 7
    }
}
