/*
 * Gives AppDetectorBase what it needs to find LogViewer.exe in LogViewer, LogViewer_beta or
 * LogViewer_alpha under either install root.
 */
namespace Brireren
{
    public class LogViewerAppDetector : AppDetectorBase
    {
        public override string Name => "LogViewer";

        public override string Description => string.Empty;

        public override string Company => "EltaRa";

        public override string ExecutableName => "LogViewer.exe";

        public override string DirectoryName => "LogViewer";

        /// <summary>
        /// Copied unchanged onto the found Application.
        /// </summary>
        public override string Abbreviation => "LV";

        public override string Website => Websites.LogViewer;

        public override string CopyrightUrl { get; set; } = CopyrightUrls.EltaRa;

        public override string Documentation { get; set; } = DocumentationUrls.LogViewer;
    }
}
