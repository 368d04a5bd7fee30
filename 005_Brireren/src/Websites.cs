/*
 * Gives the public web address for each brand and product as constants, inlined into callers at
 * build time. Only some products have their own page; the rest share the first brand's homepage,
 * so equal values here do not tell products apart.
 */
namespace Brireren
{
    using System.Diagnostics.CodeAnalysis;

    [SuppressMessage("Design", "CA1034:Nested types should not be visible")]
    public static class Websites
    {
        public const string EltaRa = "https://www.eltara.example/";
        public const string Analyzer = "https://www.eltara.example/";
        public const string Chameleon = "https://www.eltara.example/";
        /// <summary>
        /// The only entry that points at the second brand's site.
        /// </summary>
        public const string SolteZo = "https://www.soltezo.example/";
        public const string CsvTextEditor = "https://www.eltara.example/";
        public const string DataValidator = "https://www.eltara.example/products/data-validator/";
        public const string ExcelImporter = "https://www.eltara.example/";
        public const string ExcelScanner = "https://www.eltara.example/";
        public const string FactorySequencer = "https://www.eltara.example/products/factory-sequencer/";
        public const string FlexGrid = "https://www.eltara.example/products/flex-grid/";
        public const string LinkExplorer = "https://www.eltara.example/products/link-explorer/";
        public const string LogViewer = "https://www.eltara.example/";
        public const string Masterplan = "https://www.eltara.example/";
        public const string ProductSuiteManager = "https://www.eltara.example/";
        public const string Rantt = "https://www.eltara.example/products/rantt/";
        public const string SchedulingAssistant = "https://www.eltara.example/products/scheduling-assistant/";
        public const string StockLevels = "https://www.eltara.example/products/stock-levels/";
    }
}
