/*
 * Names one product for AppDetectorBase, so a channel counts as installed where CsvTextEditor.exe
 * sits in CsvTextEditor, or in CsvTextEditor plus the channel's suffix, under either install root.
 */
namespace Brireren
{
    public class CsvTextEditorAppDetector : AppDetectorBase
    {
        public override string Name => "CsvTextEditor";

        public override string Description => string.Empty;

        public override string Company => "EltaRa";

        public override string ExecutableName => "CsvTextEditor.exe";

        public override string DirectoryName => "CsvTextEditor";

        public override string Abbreviation => "CTE";

        public override string Website => Websites.CsvTextEditor;

        /// <summary>
        /// Settable defaults; FindApplication does not read them.
        /// </summary>
        public override string CopyrightUrl { get; set; } = CopyrightUrls.EltaRa;

        public override string Documentation { get; set; } = DocumentationUrls.CsvTextEditor;
    }
}
