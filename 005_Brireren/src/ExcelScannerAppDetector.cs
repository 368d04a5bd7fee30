/*
 * Names one product for AppDetectorBase; a channel is listed only when ExcelScanner.exe exists in
 * its folder, so these names must match the installed files.
 */
namespace Brireren
{
    public class ExcelScannerAppDetector : AppDetectorBase
    {
        public override string Name => "ExcelScanner";

        /// <summary>
        /// Passed on empty, so the found Application has an empty description.
        /// </summary>
        public override string Description => string.Empty;

        public override string Company => "EltaRa";

        public override string ExecutableName => "ExcelScanner.exe";

        public override string DirectoryName => "ExcelScanner";

        public override string Abbreviation => "ES";

        public override string Website => Websites.ExcelScanner;

        public override string CopyrightUrl { get; set; } = CopyrightUrls.EltaRa;

        public override string Documentation { get; set; } = DocumentationUrls.ExcelScanner;
    }
}
