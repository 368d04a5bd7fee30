/*
 * Supplies the details and names that AppDetectorBase turns into paths: the stable channel is
 * found as ExcelImporter\ExcelImporter.exe, under local application data or under the company's
 * Program Files folder.
 */
namespace Brireren
{
    public class ExcelImporterAppDetector : AppDetectorBase
    {
        public override string Name => "ExcelImporter";

        public override string Description => string.Empty;

        public override string Company => "EltaRa";

        public override string ExecutableName => "ExcelImporter.exe";

        public override string DirectoryName => "ExcelImporter";

        public override string Abbreviation => "EI";

        public override string Website => Websites.ExcelImporter;

        public override string CopyrightUrl { get; set; } = CopyrightUrls.EltaRa;

        public override string Documentation { get; set; } = DocumentationUrls.ExcelImporter;
    }
}
