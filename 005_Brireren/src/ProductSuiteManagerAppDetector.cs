/*
 * Gives AppDetectorBase the names it joins into install paths, such as
 * ProductSuiteManager_alpha\ProductSuiteManager.exe under local application data for the alpha
 * channel.
 */
namespace Brireren
{
    public class ProductSuiteManagerAppDetector : AppDetectorBase
    {
        public override string Name => "ProductSuiteManager";

        public override string Description => string.Empty;

        public override string Company => "EltaRa";

        public override string ExecutableName => "ProductSuiteManager.exe";

        public override string DirectoryName => "ProductSuiteManager";

        /// <summary>
        /// Three letters, copied onto the found Application as they stand.
        /// </summary>
        public override string Abbreviation => "PSM";

        public override string Website => Websites.ProductSuiteManager;

        public override string CopyrightUrl { get; set; } = CopyrightUrls.EltaRa;

        public override string Documentation { get; set; } = DocumentationUrls.ProductSuiteManager;
    }
}
