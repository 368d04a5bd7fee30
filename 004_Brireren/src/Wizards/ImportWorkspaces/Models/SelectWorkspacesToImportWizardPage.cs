/*
 * Page model for the workspace step of the import wizard. Its view model fills SelectedWorkspaces
 * from the ticked items and binds OverwriteExistingFiles to the checkbox.
 * ImportWorkspacesWizard.ExecuteAsync then reads both values to build the import request. The
 * summary shows one full workspace title per line.
 */
using System.Collections.Generic;
using System.Text;

using Catel;
using Catel.Data;
using Catel.Services;

using Brireren.Models;

using Orc.Wizard;

namespace Brireren.Wizards.ImportWorkspaces.Models
{
    public sealed class SelectWorkspacesToImportWizardPage : WizardPageBase
    {
         #region Constructors

        private readonly ILanguageService _languageService;

        public SelectWorkspacesToImportWizardPage(ILanguageService languageService)
        {
            Argument.IsNotNull(() => languageService);

            _languageService = languageService;

            Title = languageService.GetString("BrirerenUi_ImportWorkspaceWizard_SelectWorkspaces_Title");
            BreadcrumbTitle = languageService.GetString("BrirerenUi_ImportWorkspaceWizard_Workspaces_BreadcrumbTitle");
            Description = languageService.GetString("BrirerenUi_ImportWorkspaceWizard_PleaseSelectTheWorkspacesThatYouWantToImport_Description");

            // The view model clears and refills this same instance and never replaces it.
            SelectedWorkspaces = new List<WorkspaceInfo>();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the list of selected workspaces.
        /// </summary>
        public List<WorkspaceInfo> SelectedWorkspaces { get; }

        /// <summary>
        /// Gets the or sets a value indicating whether to overwrite an existing file or not.
        /// </summary>
        public bool OverwriteExistingFiles
        {
            get { return GetValue<bool>(OverwriteExistingFilesProperty); }
            // The view model writes this value through its ViewModelToModel property of the same
            // name.
            set { SetValue<bool>(OverwriteExistingFilesProperty, value, true); }
        }

        /// <summary>
        /// The property metadata for the <see cref="OverwriteExistingFiles"/> property.
        /// </summary>
        public static readonly PropertyData OverwriteExistingFilesProperty =
            RegisterProperty<bool>(nameof(OverwriteExistingFiles), () => false);
        #endregion

        #region Methods
        /// <summary>
        /// Lines follow the order of SelectedWorkspaces, which matches the order of the available
        /// list. With no selection, the summary is empty.
        /// </summary>
        public override ISummaryItem GetSummary()
        {
            var stringBuilder = new StringBuilder();

            foreach (var workspace in SelectedWorkspaces)
            {
                stringBuilder.AppendLine(workspace.FullTitle);
            }

            return new SummaryItem()
            {
                Title = _languageService.GetString("BrirerenUi_ImportWorkspaceWizard_SelectedWorkspaces_Title"),
                Summary = stringBuilder.ToString()
            };
        }
        #endregion
    }
}
