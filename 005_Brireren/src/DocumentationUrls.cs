/*
 * Maps each product to its documentation page as compile-time constants, which are copied into
 * every caller at build time, so changing one means rebuilding those callers. Several entries are
 * empty strings, so code that opens or shows one must check for an empty value itself.
 */
namespace Brireren
{
    using System.Diagnostics.CodeAnalysis;

    [SuppressMessage("Design", "CA1034:Nested types should not be visible")]
    public static class DocumentationUrls
    {
        public const string Analyzer = "https://dralaria.example/wiki/display/AZ";
        public const string Chameleon = "";
        public const string CsvTextEditor = "";
        public const string SolteZo = "";
        public const string DataValidator = "https://dralaria.example/wiki/display/DV";
        public const string ExcelImporter = "";
        public const string ExcelScanner = "";
        public const string FactorySequencer = "https://dralaria.example/wiki/display/FS";
        public const string FlexGrid = "https://dralaria.example/wiki/display/FG";
        public const string LinkExplorer = "https://dralaria.example/wiki/display/LE";
        public const string LogViewer = "";
        public const string Masterplan = "";
        public const string ProductSuiteManager = "";
        public const string Rantt = "https://dralaria.example/wiki/display/RT";
        public const string SchedulingAssistant = "https://dralaria.example/wiki/display/SA";
        public const string StockLevels = "https://dralaria.example/wiki/display/SL";
    }
}
