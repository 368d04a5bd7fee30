/*
 * Supplies the pages to print, per-application options and a batch-export scope, each based on the
 * current print settings.
 */
namespace Brireren.Printing
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface IPrintResourceProvider
    {
        IDisposable StartBatchExport();
        Task<List<PrintResource>> GetPrintResourcesAsync(PrintSettings settings);

        Task<List<PrintCustomOptionBase>> GetCustomOptionsAsync(PrintSettings settings);
    }
}
