/*
 * Manages the user's data: opens the application data folder, backs it up to a zip file beside
 * it, and, after the user confirms, deletes the active project's saved filters or workspaces.
 * Each reset returns true only when the files were deleted.
 */
namespace Brireren.Services
{
    using System;
    using System.IO;
    using System.IO.Compression;
    using System.Threading.Tasks;
    using Catel;
    using Catel.IO;
    using Catel.Logging;
    using Catel.Services;
    using Orc.FileSystem;
    using Orc.ProjectManagement;

    /// <summary>
    /// Directories come from the app data service and the project setting location service, and the
    /// class then acts on them. Explorer opens the app data folder, ZipFile packs it into a
    /// timestamped archive next to it, and the directory service deletes a filter or workspace
    /// folder. Both reset methods share ResetDirectoryAsync, which checks that the folder exists,
    /// asks a yes/no question and deletes only on Yes. The project folders are those of whichever
    /// project is active at the time of the call.
    /// </summary>
    public class ManageUserDataService : IManageUserDataService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ManageUserDataService));

        private readonly IAppDataService _appDataService;
        private readonly IProcessService _processService;
        private readonly IMessageService _messageService;
        private readonly IProjectManager _projectManager;
        private readonly IProjectSettingLocationService _projectSettingLocationService;
        private readonly IDirectoryService _directoryService;

        public ManageUserDataService(IAppDataService appDataService, IProcessService processService, IMessageService messageService,
            IProjectManager projectManager, IProjectSettingLocationService projectSettingLocationService, IDirectoryService directoryService)
        {
            Argument.IsNotNull(() => appDataService);
            Argument.IsNotNull(() => processService);
            Argument.IsNotNull(() => messageService);
            Argument.IsNotNull(() => projectManager);
            Argument.IsNotNull(() => projectSettingLocationService);
            Argument.IsNotNull(() => directoryService);

            _appDataService = appDataService;
            _processService = processService;
            _messageService = messageService;
            _projectManager = projectManager;
            _projectSettingLocationService = projectSettingLocationService;
            _directoryService = directoryService;
        }

        public void OpenApplicationDataDirectory(ApplicationDataTarget applicationDataTarget)
        {
            var directory = _appDataService.GetApplicationDataDirectory(applicationDataTarget);

            _processService.StartProcess("explorer.exe", directory);
        }

        public async Task<bool> BackupUserDataAsync(ApplicationDataTarget applicationDataTarget)
        {
            // Trailing separators are trimmed so the archive lands beside the folder rather than
            // inside it. For example, a folder "...\App\" gives "...\App_backup_" plus the local
            // time as yyyyMMdd_HHmmss plus ".zip".
            var directory = _appDataService.GetApplicationDataDirectory(applicationDataTarget).TrimEnd('\\', '/');
            var backupFileName = $"{directory}_backup_{DateTime.Now:yyyyMMdd_HHmmss}.zip";

            Log.Info($"Backing up user data from '{directory}' to '{backupFileName}'");

            // The zip is built on the thread pool. ZipFile.CreateFromDirectory throws if the
            // archive already exists, for instance after two backups within the same second, and
            // that exception reaches the caller.
            await Task.Run(() => ZipFile.CreateFromDirectory(directory, backupFileName));

            // True is returned whenever the archive was written; failures surface as exceptions,
            // not as false.
            return true;
        }

        public Task<bool> ResetFiltersAsync()
        {
            // The active project is read at call time and may be null; whatever path the location
            // service returns for it decides whether a folder is found.
            return ResetDirectoryAsync("filters", _projectSettingLocationService.GetFilterSchemesDirectory(_projectManager.ActiveProject));
        }

        public Task<bool> ResetWorkspacesAsync()
        {
            return ResetDirectoryAsync("workspaces", _projectSettingLocationService.GetWorkspacesDirectory(_projectManager.ActiveProject));
        }

        private async Task<bool> ResetDirectoryAsync(string what, string directory)
        {
            // A blank path or a folder that does not exist returns false without asking the user.
            if (string.IsNullOrWhiteSpace(directory) || !_directoryService.Exists(directory))
            {
                Log.Info($"No saved {what} to reset");
                return false;
            }

            var result = await _messageService.ShowAsync($"This will delete all saved {what} in '{directory}'. Proceed?", $"Reset {what}", MessageButton.YesNo, MessageImage.Question);
            // Any result other than Yes leaves the folder untouched and returns false.
            if (result != MessageResult.Yes)
            {
                return false;
            }

            Log.Info($"Resetting {what} by deleting '{directory}'");

            // The folder is deleted recursively, and an error from the delete propagates rather
            // than turning into false.
            _directoryService.Delete(directory, true);

            return true;
        }
    }
}
