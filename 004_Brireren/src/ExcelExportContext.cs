/*
 * Holds no data, and its constructor takes no arguments and sets nothing.
 */
namespace Brireren
{
    using Brireren.Data;
    using Brireren.Services;
    using Models;
    using Catel;

    public class ExcelExportContext
    {
        public ExcelExportContext()
        {
        }
    }
}
