/*
 * Gives AppDetectorBase the executable and folder names it uses to find LinkExplorer.exe for each
 * deployment channel.
 */
namespace Brireren
{
    public class LinkExplorerAppDetector : AppDetectorBase
    {
        public override string Name => "LinkExplorer";

        public override string Description => string.Empty;

        public override string Company => "EltaRa";

        public override string ExecutableName => "LinkExplorer.exe";

        public override string DirectoryName => "LinkExplorer";

        /// <summary>
        /// Copied onto the found Application by FindApplication, along with Name and Website.
        /// </summary>
        public override string Abbreviation => "LE";

        public override string Website => Websites.LinkExplorer;

        public override string CopyrightUrl { get; set; } = CopyrightUrls.EltaRa;

        public override string Documentation { get; set; } = DocumentationUrls.LinkExplorer;
    }
}
