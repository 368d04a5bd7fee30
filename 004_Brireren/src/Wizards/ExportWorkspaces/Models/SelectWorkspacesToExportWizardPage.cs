/*
 * Holds the workspaces checked on the workspace page in one list created in the constructor. The
 * view model rewrites its contents, and the wizard exports them. The summary names one workspace
 * per line under a localized heading.
 */
namespace Brireren.Wizards.ExportWorkspaces.Models
{
    using System.Collections.Generic;
    using System.Text;
    using Catel;
    using Catel.Services;
    using Orc.Wizard;
    using Brireren.Models;

    public sealed class SelectWorkspacesToExportWizardPage : WizardPageBase
    {
        #region Fields
        private readonly ILanguageService _languageService;
        #endregion

        #region Constructors
        public SelectWorkspacesToExportWizardPage(ILanguageService languageService)
        {
            Argument.IsNotNull(() => languageService);

            _languageService = languageService;

            Title = _languageService.GetString("BrirerenUi_ExportWorkspaceWizard_SelectTheWorkspaces_Title");
            BreadcrumbTitle = _languageService.GetString("BrirerenUi_ExportWorkspaceWizard_Workspaces_BreadcrumbTitle");
            Description = _languageService.GetString("BrirerenUi_ExportWorkspaceWizard_PleaseSelectTheWorkspacesThatYouWantToExport_Description");

            SelectedWorkspaces = new List<WorkspaceInfo>();
        }
        #endregion

        #region Properties
        /// <summary>
        /// The list instance never changes, so the view model, the summary and the export all share
        /// it.
        /// </summary>
        public List<WorkspaceInfo> SelectedWorkspaces { get; }
        #endregion

        #region methods
        public override ISummaryItem GetSummary()
        {
            var sb = new StringBuilder();

            foreach (var workspace in SelectedWorkspaces)
            {
                // Each title gets its own line, the last one included: two workspaces A and B give
                // "A", a line break, "B" and a final line break.
                sb.AppendLine(workspace.Title);
            }

            return new SummaryItem
            {
                Title = _languageService.GetString("BrirerenUi_ExportWorkspaceWizard_SelectedWorkspaces_Title"),
                Summary = sb.ToString()
            };
        }
        #endregion
    }
}
