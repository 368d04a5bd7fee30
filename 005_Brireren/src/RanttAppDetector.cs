/*
 * Names one product for AppDetectorBase, which looks for Rantt.exe in a Rantt folder, or in Rantt
 * plus a channel suffix, under either install root.
 */
namespace Brireren
{
    public class RanttAppDetector : AppDetectorBase
    {
        public override string Name => "Rantt";

        public override string Description => string.Empty;

        public override string Company => "EltaRa";

        public override string ExecutableName => "Rantt.exe";

        public override string DirectoryName => "Rantt";

        public override string Abbreviation => "R";

        public override string Website => Websites.Rantt;

        public override string CopyrightUrl { get; set; } = CopyrightUrls.EltaRa;

        public override string Documentation { get; set; } = DocumentationUrls.Rantt;
    }
}
