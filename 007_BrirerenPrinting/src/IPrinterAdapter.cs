/*
 * One printer backend: it reports whether the printer is offline, busy or available, and it
 * applies defaults, prints and cancels. Name is the identifier all commands for that printer must
 * use.
 */
namespace Brireren.Printing
{
    using System.Threading.Tasks;

    /// <summary>
    /// Printer adapter interface.
    /// </summary>
    public interface IPrinterAdapter
    {
        #region Properties
        /// <summary>
        /// Gets the name of the printer.
        /// <para />
        /// This naming convention is specific to the printer API. All commands for this printer
        /// should reference it by this name.
        /// </summary>
        /// <value>The name.</value>
        string Name { get; }

        /// <summary>
        /// Gets a value indicating whether the printer is offline.
        /// </summary>
        /// <value><c>true</c> if the printer is offline; otherwise, <c>false</c>.</value>
        bool IsOffline { get; }

        /// <summary>
        /// Gets a value indicating whether the printer is busy.
        /// </summary>
        /// <value><c>true</c> if the printer is busy; otherwise, <c>false</c>.</value>
        bool IsBusy { get; }

        /// <summary>
        /// Gets a value indicating whether the printer is available.
        /// </summary>
        /// <value><c>true</c> if the printer is available; otherwise, <c>false</c>.</value>
        bool IsAvailable { get; }
        #endregion

        #region Methods
        /// <summary>
        /// Applies this backend's default settings to the given Printer.
        /// </summary>
        Task UpdateDefaultSettingsAsync(Printer printer);

        /// <summary>
        /// Prints the context's resources and also receives a PrintProgress object.
        /// </summary>
        Task PrintAsync(PrintContext printContext, PrintProgress printProgress);

        /// <summary>
        /// Cancels by PrintContext, the same type that PrintAsync was given, so the caller needs
        /// that context to cancel.
        /// </summary>
        Task CancelPrintJobAsync(PrintContext printContext);
        #endregion
    }
}
