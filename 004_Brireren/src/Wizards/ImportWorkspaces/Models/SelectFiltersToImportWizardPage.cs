/*
 * Page model for the filter step of the import wizard. It holds the filters the user chose in
 * SelectedFilters, and ImportWorkspacesWizard.ExecuteAsync copies that list into the import
 * request. It also exposes an overwrite flag as a Catel property. The summary lists the full title
 * of each chosen filter.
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
    public sealed class SelectFiltersToImportWizardPage : WizardPageBase
    {
        #region Constructors
        private readonly ILanguageService _languageService;

        public SelectFiltersToImportWizardPage(ILanguageService languageService)
        {
            Argument.IsNotNull(() => languageService);

            _languageService = languageService;

            Title = languageService.GetString("BrirerenUi_ImportWorkspaceWizard_SelectFilters_Title");
            BreadcrumbTitle = languageService.GetString("BrirerenUi_ImportWorkspaceWizard_Filters_BreadcrumbTitle");
            Description = languageService.GetString("BrirerenUi_ImportWorkspaceWizard_PleaseSelectTheFiltersThatYouWantToImport_Description");
            // The list is created once and never replaced. Selections are made by changing its
            // contents, so references held by other code stay current.
            SelectedFilters = new List<FilterInfo>();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the list of selected filters.
        /// </summary>
        public List<FilterInfo> SelectedFilters { get; }

        /// <summary>
        /// Gets the or sets a value indicating whether to overwrite an existing file or not.
        /// </summary>
        public bool OverwriteExistingFiles
        {
            get { return GetValue<bool>(OverwriteExistingFilesProperty); }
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
        /// Each filter title goes on its own line in selection order. With no filters selected, the
        /// summary text is empty.
        /// </summary>
        public override ISummaryItem GetSummary()
        {
            var stringBuilder = new StringBuilder();

            foreach (var filter in SelectedFilters)
            {
                // AppendLine also ends the last entry with a line break.
                stringBuilder.AppendLine(filter.FullTitle);
            }

            return new SummaryItem()
            {
                Title = _languageService.GetString("BrirerenUi_ImportWorkspaceWizard_SelectedFilters_Title"),
                Summary = stringBuilder.ToString()
            };
        }
        #endregion
    }
}
