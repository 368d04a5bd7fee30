/*
 * Keeps snapshots in files through the base storage service, but points the base directory at the
 * active project's snapshot folder before every load and save. A project switch therefore changes
 * where snapshots are read and written without recreating the service.
 */
namespace Brireren.Services
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Catel;
    using Catel.Services;
    using Orc.FileSystem;
    using Orc.ProjectManagement;
    using Orc.Snapshots;

    public class SnapshotStorageService : FileSystemSnapshotStorageService
    {
        #region Fields
        private readonly IProjectManager _projectManager;
        private readonly IProjectSettingLocationService _projectSettingLocationService;
        #endregion

        #region Constructors
        public SnapshotStorageService(IProjectManager projectManager, IProjectSettingLocationService projectSettingLocationService, IDirectoryService directoryService, IFileService fileService, IAppDataService appDataService)
            : base(directoryService, fileService, appDataService)
        {
            Argument.IsNotNull(() => projectManager);
            Argument.IsNotNull(() => projectSettingLocationService);

            _projectManager = projectManager;
            _projectSettingLocationService = projectSettingLocationService;
        }
        #endregion

        #region Methods
        public override Task<IEnumerable<ISnapshot>> LoadSnapshotsAsync()
        {
            // The directory must be set before the base class reads from it; otherwise snapshots
            // would come from whichever project was active at the last call.
            UpdateDirectory();

            return base.LoadSnapshotsAsync();
        }

        public override Task SaveSnapshotsAsync(IEnumerable<ISnapshot> snapshots)
        {
            UpdateDirectory();

            return base.SaveSnapshotsAsync(snapshots);
        }

        private void UpdateDirectory()
        {
            // Recomputed on every call rather than cached, because the active project can change
            // between calls.
            base.Directory = _projectSettingLocationService.GetSnapshotsDirectory(_projectManager.ActiveProject);
        }
        #endregion
    }
}
