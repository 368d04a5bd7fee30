/*
 * Gives AppDetectorBase the names it joins into paths such as StockLevels_beta\StockLevels.exe,
 * under local application data or the company's Program Files folder.
 */
namespace Brireren
{
    public class StockLevelsAppDetector : AppDetectorBase
    {
        public override string Name => "StockLevels";

        public override string Description => string.Empty;

        public override string Company => "EltaRa";

        public override string ExecutableName => "StockLevels.exe";

        public override string DirectoryName => "StockLevels";

        /// <summary>
        /// Two letters, copied unchanged onto the found Application.
        /// </summary>
        public override string Abbreviation => "SL";

        public override string Website => Websites.StockLevels;

        public override string CopyrightUrl { get; set; } = CopyrightUrls.EltaRa;

        public override string Documentation { get; set; } = DocumentationUrls.StockLevels;
    }
}
