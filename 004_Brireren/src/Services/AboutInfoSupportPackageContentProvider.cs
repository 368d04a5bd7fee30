/*
 * Declares appinfo.txt, the file AboutInfoSupportPackageProvider writes, as a named support
 * package artifact whose title comes from the language service.
 */
namespace Brireren.Services
{
    using System.Collections.Generic;
    using Catel;
    using Catel.Services;
    using Orc.SupportPackage;

    public class AboutInfoSupportPackageContentProvider : ISupportPackageContentProvider
    {
        #region Fields
        private readonly ILanguageService _languageService;
        #endregion

        #region Constructors
        public AboutInfoSupportPackageContentProvider(ILanguageService languageService)
        {
            Argument.IsNotNull(() => languageService);

            _languageService = languageService;
        }
        #endregion

        #region Methods
        public IEnumerable<SupportPackageFileSystemArtifact> GetSupportPackageFileSystemArtifacts()
        {
            // The file name matches the one the provider passes to GetFile; the title is looked up
            // by resource key each time the artifacts are enumerated.
            yield return new SupportPackageFileNamePattern(_languageService.GetString("BrirerenUi_SupportPackageFileType_AppInformation_Title"), new[] { "appinfo.txt" }, true);
        }
        #endregion
    }
}
