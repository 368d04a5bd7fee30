/*
 * Defines the import wizard and carries out the import when it runs. The constructor adds the four
 * pages in navigation order: file, filters, workspaces, summary. ExecuteAsync gathers the package
 * path and the chosen filters and workspaces from those pages, then hands them to the zip
 * workspaces service. After that it makes every registered filter scheme manager and workspace
 * manager load again, so the imported data shows up. Any failure along the way is logged and
 * reported to the user in a message.
 */
using System;
using System.Threading.Tasks;

using Catel;
using Catel.IoC;
using Catel.Logging;
using Catel.Services;

using Brireren.Services;

using Orc.FilterBuilder;
using Orc.Wizard;
using Orc.WorkspaceManagement;

namespace Brireren.Wizards.ImportWorkspaces.Models
{
    public sealed class ImportWorkspacesWizard : WizardBase
    {
        #region Fields
        private readonly ILanguageService _languageService;
        private readonly IZipWorkspacesService _zipWorkspacesService;
        private readonly IMessageService _messageService;
        private readonly IServiceLocator _serviceLocator;

        private static readonly ILog Log = LogManager.GetLogger(typeof(ImportWorkspacesWizard));
        #endregion

        #region Constructors
        public ImportWorkspacesWizard(ILanguageService languageService, IZipWorkspacesService zipWorkspacesService,
            IMessageService messageService, IServiceLocator serviceLocator, ITypeFactory typeFactory)
            : base(typeFactory)
        {
            Argument.IsNotNull(() => languageService);
            Argument.IsNotNull(() => zipWorkspacesService);
            Argument.IsNotNull(() => messageService);
            Argument.IsNotNull(() => serviceLocator);

            // The order of AddPage calls is the order in which the pages appear in the wizard.
            AddPage<SelectFileToImportWizardPage>();
            AddPage<SelectFiltersToImportWizardPage>();
            AddPage<SelectWorkspacesToImportWizardPage>();
            AddPage<SummaryWizardPage>();

            _languageService = languageService;
            _zipWorkspacesService = zipWorkspacesService;
            _messageService = messageService;
            _serviceLocator = serviceLocator;

            Title = _languageService.GetString("BrirerenUi_ImportWorkspaceWizard_ImportWorkspacesWizard_Title");
        }
        #endregion

        #region Methods
        /// <summary>
        /// Call this only after the pages hold their final values, since it reads them directly.
        /// Exceptions are caught here and never reach the caller.
        /// </summary>
        public async Task ExecuteAsync()
        {
            var selectFilePage = FindPageByType<SelectFileToImportWizardPage>();
            var selectedFilters = FindPageByType<SelectFiltersToImportWizardPage>();
            var selectWorkspacesPage = FindPageByType<SelectWorkspacesToImportWizardPage>();

            try
            {
                // This gathers the selections from both pages into one object. The overwrite flag
                // is set when either page asked for it (the filters page sets its own).
                var workspaceSerializationInfo = new WorkspaceSerializationInfo();
                workspaceSerializationInfo.Filters.AddRange(selectedFilters.SelectedFilters);
                workspaceSerializationInfo.Workspaces.AddRange(selectWorkspacesPage.SelectedWorkspaces);
                workspaceSerializationInfo.OverwriteExistingFiles = selectWorkspacesPage.OverwriteExistingFiles || selectedFilters.OverwriteExistingFiles;

                // If the import throws, the reload steps below are skipped and only the error path
                // runs.
                await _zipWorkspacesService.ImportAsync(selectFilePage.PackageFileName, workspaceSerializationInfo);

                // Every registered implementation is resolved, not just one, and each is awaited
                // in turn.
                var filterSchemeManagers = _serviceLocator.ResolveTypes<IFilterSchemeManager>();
                foreach (var filterSchemeManager in filterSchemeManagers)
                {
                    await filterSchemeManager.LoadAsync(null);
                }

                var workspaceManagers = _serviceLocator.ResolveTypes<IWorkspaceManager>();
                foreach (var workspaceManager in workspaceManagers)
                {
                    await workspaceManager.InitializeAsync();
                    // After initializing, each workspace manager makes sure a default workspace
                    // named "Default" exists.
                    await workspaceManager.EnsureDefaultWorkspaceAsync("Default", true);
                }
            }
            catch (Exception exception)
            {
                // The full exception goes to the log, while the user sees only a localized generic
                // message.
                Log.Error(exception);
                await _messageService.ShowErrorAsync(
                    _languageService.GetString("BrirerenUi_ShowErrorAsync_ErrorOccursImportingWorkspaces_Message"));
            }
        }
        #endregion
    }
}
