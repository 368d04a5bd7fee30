/*
 * Names one product for AppDetectorBase, which adds at most one entry per channel: it checks local
 * application data before the company's Program Files folder and keeps the first folder where
 * FlexGrid.exe exists.
 */
namespace Brireren
{
    public class FlexGridAppDetector : AppDetectorBase
    {
        public override string Name => "FlexGrid";

        public override string Description => string.Empty;

        public override string Company => "EltaRa";

        public override string ExecutableName => "FlexGrid.exe";

        public override string DirectoryName => "FlexGrid";

        public override string Abbreviation => "FG";

        public override string Website => Websites.FlexGrid;

        public override string CopyrightUrl { get; set; } = CopyrightUrls.EltaRa;

        public override string Documentation { get; set; } = DocumentationUrls.FlexGrid;
    }
}
