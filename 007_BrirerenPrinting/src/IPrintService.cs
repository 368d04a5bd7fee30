/*
 * Sends a filled print context on to actual printing.
 */
namespace Brireren.Printing
{
    using System.Threading.Tasks;

    public interface IPrintService
    {
        Task PrintAsync(PrintContext printContext);
    }
}
