/*
 * Names one product for AppDetectorBase, which looks for SolteZo.exe in a SolteZo folder for each
 * channel.
 */
namespace Brireren
{
    public class SolteZoAppDetector : AppDetectorBase
    {
        public override string Name => "SolteZo";

        public override string Description => string.Empty;

        /// <summary>
        /// Here Company is the product's own name, so installer installs are searched for in a
        /// Program Files folder of that name rather than the company folder the other detectors
        /// here use.
        /// </summary>
        public override string Company => "SolteZo";

        public override string ExecutableName => "SolteZo.exe";

        public override string DirectoryName => "SolteZo";

        public override string Abbreviation => "SZ";

        public override string Website => Websites.SolteZo;

        public override string CopyrightUrl { get; set; } = CopyrightUrls.SolteZo;

        public override string Documentation { get; set; } = DocumentationUrls.SolteZo;
    }
}
