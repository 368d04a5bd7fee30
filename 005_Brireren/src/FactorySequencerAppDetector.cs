/*
 * Gives AppDetectorBase the names it needs to find FactorySequencer.exe in a FactorySequencer
 * folder, or in that folder name plus a channel suffix.
 */
namespace Brireren
{
    public class FactorySequencerAppDetector : AppDetectorBase
    {
        public override string Name => "FactorySequencer";

        public override string Description => string.Empty;

        public override string Company => "EltaRa";

        public override string ExecutableName => "FactorySequencer.exe";

        public override string DirectoryName => "FactorySequencer";

        /// <summary>
        /// Two letters, copied unchanged onto the found Application.
        /// </summary>
        public override string Abbreviation => "FS";

        public override string Website => Websites.FactorySequencer;

        public override string CopyrightUrl { get; set; } = CopyrightUrls.EltaRa;

        public override string Documentation { get; set; } = DocumentationUrls.FactorySequencer;
    }
}
