/*
 * View model for the export wizard's file step. It suggests a time-stamped archive path and
 * mirrors that path into the page model through ViewModelToModel. The constructor picks the
 * folder: the user's roaming application data folder by default, or the location of the active
 * project when that location exists on disk. Validation rejects a blank path, so the wizard cannot
 * move on without a target file.
 */
using System.Collections.Generic;
using System.IO;
using Catel;
using Catel.Data;
using Catel.MVVM;
using Catel.Services;

using Brireren.Wizards.ExportWorkspaces.Models;

using Orc.FileSystem;
using Orc.ProjectManagement;
using Orc.WorkspaceManagement;
using Orc.Wizard;
using ApplicationDataTarget = Catel.IO.ApplicationDataTarget;

namespace Brireren.Wizards.ExportWorkspaces.ViewModels
{
    public class SelectFileToExportWizardPageViewModel : WizardPageViewModelBase<SelectFileToExportWizardPage>
    {
        #region Fields
        private readonly ILanguageService _languageService;
        private readonly IDirectoryService _directoryService;
        private readonly IFileService _fileService;
        private readonly IAppDataService _appDataService;
        #endregion

        #region Constructors
        public SelectFileToExportWizardPageViewModel(SelectFileToExportWizardPage wizardPage,
            ILanguageService languageService, IWorkspaceManager workspaceManager, IProjectManager projectManager, IDirectoryService directoryService,
            IFileService fileService, IAppDataService appDataService)
            : base(wizardPage)
        {
            Argument.IsNotNull(() => languageService);
            Argument.IsNotNull(() => workspaceManager);
            Argument.IsNotNull(() => projectManager);
            Argument.IsNotNull(() => directoryService);
            Argument.IsNotNull(() => fileService);
            Argument.IsNotNull(() => appDataService);

            _languageService = languageService;
            _directoryService = directoryService;
            _fileService = fileService;
            _appDataService = appDataService;

            // There may be no active project; the null-conditional below then leaves location
            // null, and the default folder is kept.
            var project = projectManager.ActiveProject;

            var directory = appDataService.GetApplicationDataDirectory(ApplicationDataTarget.UserRoaming);

            var location = project?.Location;

            // When a project location is given, a file path gives its containing folder and a
            // directory path is used as it is. A location that is neither keeps the roaming
            // application data folder.
            if (!string.IsNullOrWhiteSpace(location))
            {
                if (fileService.Exists(location))
                {
                    directory = Path.GetDirectoryName(location);
                }
                else if (directoryService.Exists(location))
                {
                    directory = location;
                }
            }

            // The name is "Workspaces_" plus a 14-digit stamp of year, month, day, hour, minute
            // and second, then ".zip". Two exports made in different seconds therefore get
            // different names.
            var title = $"Workspaces_{FastDateTime.Now:yyyyMMddHHmmss}.zip";
            // Setting the property here flows through ViewModelToModel, so the page model starts
            // with this suggestion.
            PackageFileName = Path.Combine(directory, title);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the package file name.
        /// </summary>
        [ViewModelToModel]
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
        #endregion

        #region Methods
        protected override void ValidateFields(List<IFieldValidationResult> validationResults)
        {
            // The check runs only once _languageService is set, since the error text needs it.
            if (_languageService != null)
            {
                // Whitespace-only paths count as missing, as well as null and empty ones.
                if (string.IsNullOrWhiteSpace(PackageFileName))
                {
                    validationResults.Add(FieldValidationResult.CreateError(
                        nameof(PackageFileName), _languageService.GetString("BrirerenUi_CreateError_PackageFileIsRequired_Message")));
                }
            }
        }
        #endregion
    }
}
