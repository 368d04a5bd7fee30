/*
 * Holds the filters checked on the filter page in one list, created in the constructor and never
 * replaced. The view model rewrites its contents, and the wizard copies them into the export. The
 * summary lists one full title per line under a localized heading.
 */
namespace Brireren.Wizards.ExportWorkspaces.Models
{
    using System.Collections.Generic;
    using System.Text;
    using Catel;
    using Catel.Services;
    using Orc.Wizard;
    using Brireren.Models;

    public sealed class SelectFiltersToExportWizardPage : WizardPageBase
    {
        #region Fields
        private readonly ILanguageService _languageService;
        #endregion

        #region Constructors
        public SelectFiltersToExportWizardPage(ILanguageService languageService)
        {
            Argument.IsNotNull(() => languageService);

            _languageService = languageService;

            Title = _languageService.GetString("BrirerenUi_ExportWorkspaceWizard_SelectTheFilters_Title");
            BreadcrumbTitle = _languageService.GetString("BrirerenUi_ExportWorkspaceWizard_Filters_BreadcrumbTitle");
            Description = _languageService.GetString("BrirerenUi_ExportWorkspaceWizard_PleaseSelectTheFiltersThatYouWantToExport_Description");

            SelectedFilters = new List<FilterInfo>();
        }
        #endregion

        #region Properties
        /// <summary>
        /// The property is getter-only, so anyone holding this list sees every later change to the
        /// selection.
        /// </summary>
        public List<FilterInfo> SelectedFilters { get; }
        #endregion

        #region methods
        public override ISummaryItem GetSummary()
        {
            var sb = new StringBuilder();

            foreach (var filter in SelectedFilters)
            {
                // AppendLine ends every title with a line break, the last one included; an empty
                // selection gives an empty summary.
                sb.AppendLine(filter.FullTitle);
            }

            return new SummaryItem
            {
                Title = _languageService.GetString("BrirerenUi_ExportWorkspaceWizard_SelectedFilters_Title"),
                Summary = sb.ToString()
            };
        }
        #endregion
    }
}
