/*
 * First page of the import wizard. It holds the path of the package to import, and it holds the
 * filters and workspaces found in that package. The later pages and the wizard read these values:
 * the workspaces page copies AvailableWorkspaces, and ExecuteAsync passes PackageFileName to the
 * import. Its title texts come from the language service, and its summary line shows the chosen
 * path.
 */
using System.Collections.Generic;
using Catel;
using Catel.Data;
using Catel.Services;

using Brireren.Models;

using Orc.Wizard;

namespace Brireren.Wizards.ImportWorkspaces.Models
{
    public sealed class SelectFileToImportWizardPage : WizardPageBase
    {
        #region Constructors

        private readonly ILanguageService _languageService;

        public SelectFileToImportWizardPage(ILanguageService languageService)
        {
            Argument.IsNotNull(() => languageService);

            _languageService = languageService;

            Title = _languageService.GetString("BrirerenUi_ImportWorkspaceWizard_SelectAFile_Title");
            BreadcrumbTitle = _languageService.GetString("BrirerenUi_ImportWorkspaceWizard_File_BreadcrumbTitle");
            Description = _languageService.GetString(
                "BrirerenUi_ImportWorkspaceWizard_PleaseSelectTheWorkspacesPackageFileZipToImport_Description");
            // These lists are get-only and created once. Other code fills them in place, so
            // anything holding a reference sees the contents.
            AvailableFilters = new List<FilterInfo>();
            AvailableWorkspaces = new List<WorkspaceInfo>();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the package file name.
        /// </summary>
        public string PackageFileName
        {
            get { return GetValue<string>(PackageFileNameProperty); }
            set { SetValue<string>(PackageFileNameProperty, value, true); }
        }

        /// <summary>
        /// The property metadata for the <see cref="PackageFileName"/> property.
        /// </summary>
        public static readonly PropertyData PackageFileNameProperty =
            RegisterProperty<string>(nameof(PackageFileName));

        /// <summary>
        /// Gets all available filters in the package.
        /// </summary>
        public List<FilterInfo> AvailableFilters { get; }

        /// <summary>
        /// Gets all available workspaces in the package.
        /// </summary>
        public List<WorkspaceInfo> AvailableWorkspaces { get; }
        #endregion

        #region Methods
        public override ISummaryItem GetSummary()
        {
            // The summary shows the path exactly as stored. A null or empty path gives an empty
            // summary.
            return new SummaryItem()
            {
                Title = _languageService.GetString("BrirerenUi_ImportWorkspaceWizard_ImportWorkspacesPackageFile_Title"),
                Summary = PackageFileName
            };
        }
        #endregion
    }
}
