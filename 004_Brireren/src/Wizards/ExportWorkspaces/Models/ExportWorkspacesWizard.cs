/*
 * Defines the export wizard as four pages in a fixed order: filters, workspaces, package file and
 * summary. When ExecuteAsync is called, it takes the selected filters, the selected workspaces and
 * the package file name from those pages. It packs them into one serialization info and hands that
 * to the zip service. Any failure inside the export is logged and shown as an error message, not
 * passed to the caller.
 */
namespace Brireren.Wizards.ExportWorkspaces.Models
{
    using System;
    using System.Threading.Tasks;
    using Catel;
    using Catel.IoC;
    using Catel.Logging;
    using Catel.Services;
    using Orc.Wizard;
    using Brireren.Services;

    public sealed class ExportWorkspacesWizard : WizardBase
    {
        #region Constants
        private static readonly ILog Log = LogManager.GetLogger(typeof(ExportWorkspacesWizard));
        #endregion

        #region Constructors
        public ExportWorkspacesWizard(ILanguageService languageService, IZipWorkspacesService zipWorkspacesService, IMessageService messageService, ITypeFactory typeFactory)
            : base(typeFactory)
        {
            Argument.IsNotNull(() => languageService);
            Argument.IsNotNull(() => zipWorkspacesService);
            Argument.IsNotNull(() => messageService);

            _languageService = languageService;
            _zipWorkspacesService = zipWorkspacesService;
            _messageService = messageService;

            // The order of these calls sets the order in which the pages appear.
            AddPage<SelectFiltersToExportWizardPage>();
            AddPage<SelectWorkspacesToExportWizardPage>();
            AddPage<SelectFileToExportWizardPage>();
            AddPage<SummaryWizardPage>();

            Title = _languageService.GetString("BrirerenUi_ExportWorkspaceWizard_ExportWorkspacesWizard_Title");
        }
        #endregion

        #region Fields
        private readonly ILanguageService _languageService;
        private readonly IZipWorkspacesService _zipWorkspacesService;
        private readonly IMessageService _messageService;
        #endregion

        #region methods
        public async Task ExecuteAsync()
        {
            // These lookups sit outside the try block, so an error here is not caught by it.
            var selectFilterToExportWizardPage = FindPageByType<SelectFiltersToExportWizardPage>();
            var selectWorkspacesToExportWizardPage = FindPageByType<SelectWorkspacesToExportWizardPage>();
            var selectFileToExportWizardPage = FindPageByType<SelectFileToExportWizardPage>();

            try
            {
                var workspaceSerializationInfo = new WorkspaceSerializationInfo();

                // The current selections are copied in as they stand, and an empty filter list is
                // passed on as is.
                workspaceSerializationInfo.Filters.AddRange(selectFilterToExportWizardPage.SelectedFilters);
                workspaceSerializationInfo.Workspaces.AddRange(selectWorkspacesToExportWizardPage.SelectedWorkspaces);

                await _zipWorkspacesService.ExportAsync(selectFileToExportWizardPage.PackageFileName, workspaceSerializationInfo);
            }
            catch (Exception ex)
            {
                // The exception is not rethrown, so ExecuteAsync completes normally even after a
                // failed export.
                Log.Error(ex);

                await _messageService.ShowErrorAsync(_languageService.GetString("BrirerenUi_ShowErrorAsync_ErrorOccursExportingWorkspaces_Message"));
            }
        }
        #endregion
    }
}
