/*
 * Lets the user pick a workspace package file and loads its contents into the wizard page. When it
 * is built, it proposes the newest-sorting matching zip file from the active project's folder, or
 * from roaming app data if there is no project. Each change of file name clears the page's filter
 * and workspace lists and refills them from the package metadata. A failed read sets an error
 * flag, which the validation turns into a field error.
 */
namespace Brireren.Wizards.ImportWorkspaces.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Path = System.IO.Path;
    using System.Linq;
    using Catel;
    using Catel.Data;
    using Catel.IO;
    using Catel.Logging;
    using Catel.MVVM;
    using Catel.Services;
    using Brireren.Models;
    using Brireren.Services;
    using Brireren.Wizards.ImportWorkspaces.Models;
    using Orc.FileSystem;
    using Orc.ProjectManagement;
    using Orc.Wizard;

    public class SelectFileToImportWizardPageViewModel : WizardPageViewModelBase<SelectFileToImportWizardPage>
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(SelectFileToImportWizardPageViewModel));

        private readonly ILanguageService _languageService;
        private readonly IFileService _fileService;
        private readonly IZipWorkspacesService _zipWorkspacesService;
        private readonly IAppDataService _appDataService;
        /// <summary>
        /// Set when reading the package metadata throws, and cleared at the start of each new read.
        /// It is read only by ValidateFields.
        /// </summary>
        private bool _packageFileError;

        public SelectFileToImportWizardPageViewModel(SelectFileToImportWizardPage wizardPage, ILanguageService languageService, IFileService fileService, IDirectoryService directoryService, IProjectManager projectManager, IZipWorkspacesService zipWorkspacesService, IAppDataService appDataService)
            : base(wizardPage)
        {
            Argument.IsNotNull(() => languageService);
            Argument.IsNotNull(() => fileService);
            Argument.IsNotNull(() => directoryService);
            Argument.IsNotNull(() => projectManager);
            Argument.IsNotNull(() => zipWorkspacesService);
            Argument.IsNotNull(() => appDataService);

            _languageService = languageService;
            _fileService = fileService;
            _zipWorkspacesService = zipWorkspacesService;
            _appDataService = appDataService;

            var project = projectManager.ActiveProject;

            // The search folder is the directory of the active project's location. Without a
            // project, the user's roaming application-data folder is used instead.
            var directory = project is not null
                ? Path.GetDirectoryName(project.Location)
                : appDataService.GetApplicationDataDirectory(ApplicationDataTarget.UserRoaming);

            if (!string.IsNullOrWhiteSpace(directory) && directoryService.Exists(directory))
            {
                // Only the top folder is searched. Descending string order puts the
                // highest-sorting name first. If nothing matches, the value is null, which
                // validation reports as a required-file error.
                PackageFileName = directoryService.GetFiles(directory, "*workspaces_??????????????.zip", SearchOption.TopDirectoryOnly)
                    .OrderByDescending(s => s)
                    .FirstOrDefault();
            }
        }

        /// <summary>
        /// Kept in step with the wizard page model's property of the same name.
        /// </summary>
        [ViewModelToModel]
        public string? PackageFileName
        {
            get { return GetValue<string>(PackageFileNameProperty); }
            set { SetValue(PackageFileNameProperty, value); }
        }

        public static readonly PropertyData PackageFileNameProperty = RegisterProperty(nameof(PackageFileName), typeof(string), default(Func<object>),
            (sender, e) => ((SelectFileToImportWizardPageViewModel)sender).OnPackageFileNameChanged());

        public async void OnPackageFileNameChanged()
        {
            try
            {
                _packageFileError = false;

                // The lists are cleared before reading, so a failed read leaves them empty instead
                // of holding entries from the previous package.
                WizardPage.AvailableFilters.Clear();
                WizardPage.AvailableWorkspaces.Clear();

                var info = await _zipWorkspacesService.ImportMetadataAsync(PackageFileName);

                WizardPage.AvailableFilters.AddRange(info.Filters);
                WizardPage.AvailableWorkspaces.AddRange(info.Workspaces);
            }
            catch (Exception ex)
            {
                Log.Error(ex);

                _packageFileError = true;

                // Validation is forced here because the failure happens after the file name was
                // already accepted. Without it, the error would not show until the next validation
                // pass.
                Validate(true);
            }
        }

        protected override void ValidateFields(List<IFieldValidationResult> validationResults)
        {
            if (_languageService is not null)
            {
                // Both an empty name and a path that does not exist produce the same required-file
                // error.
                if (string.IsNullOrEmpty(PackageFileName) || !_fileService.Exists(PackageFileName))
                {
                    validationResults.Add(FieldValidationResult.CreateError(
                        nameof(PackageFileName),
                        _languageService.GetString("BrirerenUi_CreateError_PackageFileIsRequired_Message")));
                }

                // A file that exists but cannot be read adds a second error on the same field, so
                // both messages can be shown together.
                if (_packageFileError)
                {
                    validationResults.Add(FieldValidationResult.CreateError(
                        nameof(PackageFileName),
                        _languageService.GetString("BrirerenUi_ImportWorkspaceWizard_ThereIsSomethingWrongWithTheSelectedWorkspacePackageFile_ValidationResult")));
                }
            }
        }
    }
}
