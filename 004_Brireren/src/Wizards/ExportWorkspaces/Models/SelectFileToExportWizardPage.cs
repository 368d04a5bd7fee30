/*
 * Holds the package file name chosen on the file page and reports it to the wizard summary. The
 * wizard passes this same value to the export as the target file.
 */
namespace Brireren.Wizards.ExportWorkspaces.Models
{
    using Catel;
    using Catel.Data;
    using Catel.Services;
    using Orc.Wizard;

    public sealed class SelectFileToExportWizardPage : WizardPageBase
    {
        #region Fields
        private readonly ILanguageService _languageService;
        #endregion

        #region Constructors
        public SelectFileToExportWizardPage(ILanguageService languageService)
        {
            Argument.IsNotNull(() => languageService);

            _languageService = languageService;

            Title = _languageService.GetString("BrirerenUi_ExportWorkspaceWizard_SelectAFile_Title");
            BreadcrumbTitle = _languageService.GetString("BrirerenUi_ExportWorkspaceWizard_File_BreadcrumbTitle");
            Description = _languageService.GetString("BrirerenUi_ExportWorkspaceWizard_PleaseSelectTheExportWorkspacesPackageFileZip_Description");
        }
        #endregion

        #region Properties
        /// <summary>
        /// Registered with no default, so it stays null until set; nothing on this page checks that
        /// it has been filled in.
        /// </summary>
        public string PackageFileName
        {
            get { return GetValue<string>(PackageFileNameProperty); }
            set { SetValue(PackageFileNameProperty, value); }
        }

        public static readonly PropertyData PackageFileNameProperty = RegisterProperty(nameof(PackageFileName), typeof(string));
        #endregion

        #region methods
        public override ISummaryItem GetSummary()
        {
            // The summary is the raw file name, null when none has been chosen.
            return new SummaryItem
            {
                Title = _languageService.GetString("BrirerenUi_ExportWorkspaceWizard_ExportWorkspacesPackageFile_Title"),
                Summary = PackageFileName
            };
        }
        #endregion
    }
}
