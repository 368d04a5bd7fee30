/*
 * Lists the printers available to choose from.
 */
namespace Brireren.Printing
{
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface IPrinterService
    {
        Task<List<Printer>> FindPrintersAsync();
    }
}
