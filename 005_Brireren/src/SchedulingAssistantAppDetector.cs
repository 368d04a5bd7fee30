/*
 * Gives AppDetectorBase the names it needs to find SchedulingAssistant.exe in a
 * SchedulingAssistant folder for stable and in that name plus _alpha or _beta for the others.
 */
namespace Brireren
{
    public class SchedulingAssistantAppDetector : AppDetectorBase
    {
        public override string Name => "SchedulingAssistant";

        public override string Description => string.Empty;

        public override string Company => "EltaRa";

        public override string ExecutableName => "SchedulingAssistant.exe";

        public override string DirectoryName => "SchedulingAssistant";

        /// <summary>
        /// Copied onto the found Application by FindApplication.
        /// </summary>
        public override string Abbreviation => "SA";

        public override string Website => Websites.SchedulingAssistant;

        public override string CopyrightUrl { get; set; } = CopyrightUrls.EltaRa;

        public override string Documentation { get; set; } = DocumentationUrls.SchedulingAssistant;
    }
}
