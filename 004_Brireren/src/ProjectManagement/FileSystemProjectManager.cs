/*
 * Project manager that wraps the base read and write of a project in per-location I/O locks from
 * the synchronization service. Reads of a location that exists as a file or folder run under a
 * reading lock. Reads of a missing location go straight to the base. Every write runs under a
 * writing lock. A TaskCompletionSource carries each base result or exception out of the locked
 * callback, and the method then awaits it.
 */
namespace Brireren.ProjectManagement
{
    using System;
    using System.Threading.Tasks;
    using Catel;
    using Catel.Logging;
    using Orc.FileSystem;
    using Orc.ProjectManagement;

    public class FileSystemProjectManager : ProjectManager
    {
        #region Fields
        private static readonly ILog Log = LogManager.GetLogger(typeof(FileSystemProjectManager));

        private readonly IDirectoryService _directoryService;
        private readonly IFileService _fileService;
        private readonly IIOSynchronizationService _ioSynchronizationService;

        #endregion

        #region Constructors
        public FileSystemProjectManager(IProjectValidator projectValidator, IProjectUpgrader projectUpgrader, IProjectRefresherSelector projectRefresherSelector, IProjectSerializerSelector projectSerializerSelector, IProjectInitializer projectInitializer, IProjectManagementConfigurationService projectManagementConfigurationService, IProjectManagementInitializationService projectManagementInitializationService, IIOSynchronizationService ioSynchronizationService, IFileService fileService, IDirectoryService directoryService, IProjectStateService projectStateService)
            : base(projectValidator, projectUpgrader, projectRefresherSelector, projectSerializerSelector, projectInitializer, projectManagementConfigurationService, projectManagementInitializationService, projectStateService)
        {
            Argument.IsNotNull("ioSynchronizationService", ioSynchronizationService);
            Argument.IsNotNull("fileService", fileService);
            Argument.IsNotNull("directoryService", directoryService);

            _ioSynchronizationService = ioSynchronizationService;
            _fileService = fileService;
            _directoryService = directoryService;
        }
        #endregion

        #region Methods
        /// <summary>
        /// For a location that is neither an existing directory nor an existing file, the base read
        /// runs without taking a lock.
        /// </summary>
        protected override async Task<IProject?> ReadProjectAsync(string location)
        {
            if (!_directoryService.Exists(location) && !_fileService.Exists(location))
            {
                var project = await base.ReadProjectAsync(location);
                return project;
            }

            // The locked callback returns its own bool, so the project and any exception travel
            // back through this completion source.
            var tcs = new TaskCompletionSource<IProject?>();

            await _ioSynchronizationService.ExecuteReadingAsync(location, async x =>
            {
                try
                {
                    tcs.SetResult(await base.ReadProjectAsync(location));
                }
                catch (Exception ex)
                {
                    // The exception is stored instead of thrown from inside the lock, and awaiting
                    // tcs.Task below rethrows it to the caller.
                    tcs.SetException(ex);
                }

                // This value is the callback's result for the synchronization service; the caller
                // gets the project read above.
                return true;
            });

            var result = await tcs.Task;

            return result;
        }


        /// <summary>
        /// Unlike reading, this does no existence check: every write takes the writing lock for the
        /// location, whether or not it exists yet.
        /// </summary>
        protected override async Task<bool> WriteProjectAsync(IProject project, string location)
        {
            var tcs = new TaskCompletionSource<bool>();

            await _ioSynchronizationService.ExecuteWritingAsync(location, async x =>
            {
                try
                {
                    tcs.SetResult(await base.WriteProjectAsync(project, location));
                }
                catch (Exception ex)
                {
                    tcs.SetException(ex);
                }

                return true;
            });

            // Returns the base write's result, or rethrows the exception stored in the callback.
            var result = await tcs.Task;

            return result;
        }
        #endregion
    }
}
