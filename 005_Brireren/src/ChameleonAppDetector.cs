/*
 * Names one product for AppDetectorBase, which looks for Chameleon.exe in a Chameleon folder, or
 * in Chameleon_alpha or Chameleon_beta for those channels, both under local application data and
 * under the company's Program Files folder.
 */
namespace Brireren
{
    public class ChameleonAppDetector : AppDetectorBase
    {
        public override string Name => "Chameleon";

        public override string Description => string.Empty;

        public override string Company => "EltaRa";

        public override string ExecutableName => "Chameleon.exe";

        public override string DirectoryName => "Chameleon";

        // GeneralInfo abbreviates this one name as CHAM, not by its capitals.
        public override string Abbreviation => "CHAM";

        public override string Website => Websites.Chameleon;

        public override string CopyrightUrl { get; set; } = CopyrightUrls.EltaRa;

        public override string Documentation { get; set; } = DocumentationUrls.Chameleon;
    }
}
