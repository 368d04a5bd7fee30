/*
 * Supplies the product's names to AppDetectorBase, whose FindApplication looks for Analyzer.exe in
 * an Analyzer folder for the stable channel and in that name plus a suffix such as _beta for the
 * others.
 */
namespace Brireren
{
    public class AnalyzerAppDetector : AppDetectorBase
    {
        public override string Name => "Analyzer";

        public override string Description => string.Empty;

        public override string Company => "EltaRa";

        public override string ExecutableName => "Analyzer.exe";

        public override string DirectoryName => "Analyzer";

        /// <summary>
        /// A single letter, copied onto the found Application as it stands.
        /// </summary>
        public override string Abbreviation => "A";

        public override string Website => Websites.Analyzer;

        public override string CopyrightUrl { get; set; } = CopyrightUrls.EltaRa;

        public override string Documentation { get; set; } = DocumentationUrls.Analyzer;
    }
}
