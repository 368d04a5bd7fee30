/*
 * Supplies the export wizard page on which the user picks workspaces. The constructor fills the
 * page texts from the language service and creates one selection list that is kept for the page's
 * life; the class itself never adds to it. GetSummary turns the current selection into a summary
 * item.
 */
namespace Brireren.Wizards.ExportWorkspaces.Models
{
    using System.Collections.Generic;
    using System.Text;
    using Catel;
    using Catel.Services;
    using Brireren.Models;
    using Orc.FilterBuilder;
    using Orc.Wizard;

    public sealed class SelectWorkspacesToExportWizardPage : WizardPageBase
    {
        #region Fields
        /// <summary>
        /// The language service.
        /// </summary>
        private readonly ILanguageService _languageService;
        #endregion
        #region Constructors
        public SelectWorkspacesToExportWizardPage(ILanguageService languageService)
        {
            // Fails at once when the service is missing, because every title, the description and
            // the summary heading are looked up through it.
            Argument.IsNotNull(() => languageService);

            _languageService = languageService;

            Title = _languageService.GetString("BrirerenUi_ExportWorkspaceWizard_SelectTheWorkspaces_Title");
            BreadcrumbTitle = _languageService.GetString("BrirerenUi_ExportWorkspaceWizard_Workspaces_BreadcrumbTitle");
            Description = _languageService.GetString("BrirerenUi_ExportWorkspaceWizard_PleaseSelectTheWorkspacesThatYouWantToExport_Description");

            SelectedWorkspaces = new List<WorkspaceInfo>();
        }
        #endregion

        #region Properties
        public List<WorkspaceInfo> SelectedWorkspaces { get; }
        #endregion
    
        #region Methods
        public override ISummaryItem GetSummary()
        {
            var summaryBuilder = new StringBuilder();

            // An empty selection gives an empty summary; each title ends with a line break, so two
            // workspaces give two lines.
            foreach (var workspace in SelectedWorkspaces)
            {
                summaryBuilder.AppendLine(workspace.FullTitle);
            }

            return new SummaryItem
            {
                Title = _languageService.GetString("BrirerenUi_ExportWorkspaceWizard_SelectedWorkspaces_Title"),
                Summary = summaryBuilder.ToString()
            };
        }
        #endregion
    }
}
