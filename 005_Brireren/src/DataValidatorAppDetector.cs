/*
 * Supplies AppDetectorBase with the names it combines into install paths, such as
 * DataValidator_beta\DataValidator.exe under local application data for the beta channel.
 */
namespace Brireren
{
    public class DataValidatorAppDetector : AppDetectorBase
    {
        public override string Name => "DataValidator";

        public override string Description => string.Empty;

        public override string Company => "EltaRa";

        public override string ExecutableName => "DataValidator.exe";

        public override string DirectoryName => "DataValidator";

        /// <summary>
        /// Copied onto the Application by FindApplication, together with Name, Description and
        /// Website.
        /// </summary>
        public override string Abbreviation => "DV";

        public override string Website => Websites.DataValidator;

        public override string CopyrightUrl { get; set; } = CopyrightUrls.EltaRa;

        public override string Documentation { get; set; } = DocumentationUrls.DataValidator;
    }
}
