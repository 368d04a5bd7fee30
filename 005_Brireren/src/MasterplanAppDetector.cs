/*
 * Names one product for AppDetectorBase, which looks for Masterplan.exe in a Masterplan folder
 * plus the channel's suffix, if the channel has one.
 */
namespace Brireren
{
    public class MasterplanAppDetector : AppDetectorBase
    {
        public override string Name => "Masterplan";

        public override string Description => string.Empty;

        public override string Company => "EltaRa";

        public override string ExecutableName => "Masterplan.exe";

        public override string DirectoryName => "Masterplan";

        /// <summary>
        /// A single letter; FindApplication copies it onto the Application.
        /// </summary>
        public override string Abbreviation => "M";

        public override string Website => Websites.Masterplan;

        public override string CopyrightUrl { get; set; } = CopyrightUrls.EltaRa;

        public override string Documentation { get; set; } = DocumentationUrls.Masterplan;
    }
}
