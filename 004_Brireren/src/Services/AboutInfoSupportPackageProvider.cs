/*
 * Writes the application's about information as plain text to appinfo.txt in the support package,
 * the file that AboutInfoSupportPackageContentProvider declares. The text is built line by line
 * from the about info service's result and written in one call through the file service.
 */
namespace Brireren.Services
{
    using System.Text;
    using System.Threading.Tasks;
    using Catel;
    using Orc.FileSystem;
    using Orc.SupportPackage;
    using Orchestra.Services;

    public class AboutInfoSupportPackageProvider : SupportPackageProviderBase
    {
        #region Fields
        private readonly IAboutInfoService _aboutInfoService;
        private readonly IFileService _fileService;
        #endregion

        #region Constructors
        public AboutInfoSupportPackageProvider(IAboutInfoService aboutInfoService, IFileService fileService)
        {
            Argument.IsNotNull(() => aboutInfoService);

            _aboutInfoService = aboutInfoService;
            _fileService = fileService;
        }
        #endregion

        #region Methods
        public override async Task ProvideAsync(ISupportPackageContext supportPackageContext)
        {
            var aboutInfo = _aboutInfoService.GetAboutInfo();

            var aboutInfoString = new StringBuilder();
            aboutInfoString.AppendLine($"Name: {aboutInfo.Name}");
            aboutInfoString.AppendLine($"Product name:{aboutInfo.ProductName}");
            aboutInfoString.AppendLine();
            aboutInfoString.AppendLine($"Version: {aboutInfo.Version}");
            aboutInfoString.AppendLine($"Display version: {aboutInfo.DisplayVersion}");
            aboutInfoString.AppendLine($"Build date time: {aboutInfo.BuildDateTime.ToString()}");
            aboutInfoString.AppendLine($"Company: {aboutInfo.Company}");
            aboutInfoString.AppendLine();
            aboutInfoString.AppendLine($"{aboutInfo.Copyright}");

            // GetFile gives the path of the named file within the package context, and the whole
            // text is written there in one call.
            _fileService.WriteAllText(supportPackageContext.GetFile("appinfo.txt"), aboutInfoString.ToString());
        }
        #endregion
    }
}
