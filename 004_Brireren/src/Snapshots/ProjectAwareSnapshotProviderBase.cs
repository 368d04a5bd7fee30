/*
 * Maps the active project's files to snapshot entry names and copies file contents between project
 * files and snapshot streams. GetNames turns each path from GetProjectFileNames into a path
 * relative to the project location. Store and restore turn names back into full paths through two
 * dictionaries that share one lock and are cleared whenever the snapshot manager reloads. During a
 * restore, a write lock on the project location is held from RestoringSnapshotAsync until
 * RestoredSnapshotAsync. Derived classes supply the file list by overriding GetProjectFileNames
 * and may override the per-file copy methods.
 */
namespace Brireren.Snapshots
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading.Tasks;
    using Orc.ProjectManagement;
    using Catel;
    using Catel.IO;
    using Catel.Logging;
    using Catel.IoC;
    using Orc.FileSystem;
    using Orc.Snapshots;

    public abstract class ProjectAwareSnapshotProviderBase : SnapshotProviderBase
    {
        #region Fields
        protected readonly IProjectManager _projectManager;
        protected readonly IIOSynchronizationService _ioSynchronizationService;
        protected readonly IFileService _fileService;

        private static readonly ILog Log = LogManager.GetLogger(typeof(ProjectAwareSnapshotProviderBase));

        /// <summary>
        /// Guards both name dictionaries, which the conversion methods and the Loaded handler
        /// change together.
        /// </summary>
        private readonly object _lock = new object();
        private readonly Dictionary<string, string> _nameToProjectFileName = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _projectFileNameToName = new Dictionary<string, string>();

        /// <summary>
        /// Write lock over the project location for the span of a restore; null when none is held.
        /// </summary>
        private IDisposable? _writeToken;
        #endregion

        #region Constructors
        public ProjectAwareSnapshotProviderBase(IProjectManager projectManager, ISnapshotManager snapshotManager, IServiceLocator serviceLocator, IIOSynchronizationService ioSynchronizationService, IFileService fileService)
            : base(snapshotManager, serviceLocator)
        {
            Argument.IsNotNull(() => projectManager);
            Argument.IsNotNull(() => ioSynchronizationService);
            Argument.IsNotNull(() => fileService);

            _projectManager = projectManager;
            _ioSynchronizationService = ioSynchronizationService;
            _fileService = fileService;

            SnapshotManager.Loaded += OnSnapshotManagerLoaded;
        }
        #endregion

        #region Methods
        public override Task RestoringSnapshotAsync(ISnapshot snapshot)
        {
            // Releasing any token left from an earlier restore first means at most one lock is
            // held at a time.
            CleanupWriteToken();

            var activeProject = _projectManager.ActiveProject;
            if (activeProject is not null)
            {
                // Without an active project no lock is taken, and the restore goes ahead unlocked.
                _writeToken = _ioSynchronizationService.AcquireWriteLock(activeProject.Location, true);
            }

            return base.RestoringSnapshotAsync(snapshot);
        }

        public override Task RestoredSnapshotAsync(ISnapshot snapshot)
        {
            CleanupWriteToken();

            return base.RestoredSnapshotAsync(snapshot);
        }

        /// <summary>
        /// Disposing releases the write lock, and clearing the field makes a second call do
        /// nothing.
        /// </summary>
        private void CleanupWriteToken()
        {
            var writeToken = _writeToken;
            if (writeToken is not null)
            {
                writeToken.Dispose();
                _writeToken = null;
            }
        }

        /// <summary>
        /// Mappings cached before a reload are dropped in both directions, so they are not reused
        /// against the newly loaded snapshots.
        /// </summary>
        private void OnSnapshotManagerLoaded(object? sender, EventArgs e)
        {
            lock (_lock)
            {
                _nameToProjectFileName.Clear();
                _projectFileNameToName.Clear();
            }
        }

        /// <summary>
        /// Restored the data from a snapshot.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="stream">The stream.</param>
        public override async Task RestoreDataFromSnapshotAsync(string name, Stream stream)
        {
            // With no active project the incoming data is ignored and no file is written.
            var project = _projectManager.ActiveProject;
            if (project is not null)
            {
                var fileName = ConvertNameToProjectFileName(project, name);
                await RestoreDataFromSnapshotAsync(fileName, stream, project);
            }
        }

        protected virtual async Task RestoreDataFromSnapshotAsync(string name, Stream stream, IProject project)
        {
            // A zero-length stream is treated as an absent file, so the project file is deleted
            // instead of being left empty.
            if (stream.Length == 0)
            {
                Log.Debug($"Stream length for '{name}' is 0, deleting file");
                _fileService.Delete(name);
                return;
            }

            using (var fileStream = _fileService.Create(name))
            {
                // The copy starts from the snapshot stream's current position.
                await stream.CopyToAsync(fileStream);
            }
        }

        public override async Task StoreDataToSnapshotAsync(string name, Stream stream)
        {
            var project = _projectManager.ActiveProject;
            if (project is not null)
            {
                var fileName = ConvertNameToProjectFileName(project, name);
                await StoreDataToSnapshotAsync(fileName, stream, project);
            }
        }

        protected virtual async Task StoreDataToSnapshotAsync(string name, Stream stream, IProject project)
        {
            // A missing file is skipped with a warning, and nothing is written to the snapshot
            // stream for it.
            if (!_fileService.Exists(name))
            {
                Log.Warning($"Name '{name}', mapped to '{name}', could not be stored in snapshot, file does not exist");
                return;
            }

            using (var fileStream = _fileService.OpenRead(name))
            {
                await fileStream.CopyToAsync(stream);
            }
        }

        public override List<string> GetNames()
        {
            var names = new List<string>();

            // With no active project the returned list is empty.
            var activeProject = _projectManager.ActiveProject;
            if (activeProject is not null)
            {
                var fileNames = GetProjectFileNames(activeProject);
                foreach (var fileName in fileNames)
                {
                    var name = ConvertProjectFileNameToName(activeProject, fileName);
                    names.Add(name);
                }
            }

            return names;
        }

        /// <summary>
        /// Resolves a snapshot name back to a full path. On a cache hit the result returns at once;
        /// otherwise the first project file whose path ends with the name, compared
        /// case-insensitively, is taken. The lookup result is cached whether or not a file matched.
        /// Example: the name a\b.txt matches C:\P\a\b.txt.
        /// </summary>
        protected string ConvertNameToProjectFileName(IProject project, string name)
        {
            lock (_lock)
            {
                var fileName = string.Empty;

                if (!_nameToProjectFileName.TryGetValue(name, out fileName))
                {
                    var fileNames = GetProjectFileNames(project);
                    foreach (var x in fileNames)
                    {
                        if (x.EndsWithIgnoreCase(name))
                        {
                            fileName = x;
                            break;
                        }
                    }

                    Log.Debug($"Mapped '{name}' => '{fileName}'");
                    _nameToProjectFileName[name] = fileName;
                }

                return fileName;
            }
        }

        /// <summary>
        /// The name is the file's path relative to the project location, so C:\P\a\b.txt under C:\P
        /// gives a\b.txt. Both directions are recorded, so a later name-to-file lookup needs no
        /// scan of project files.
        /// </summary>
        protected string ConvertProjectFileNameToName(IProject project, string fileName)
        {
            lock (_lock)
            {
                var name = string.Empty;

                if (!_projectFileNameToName.TryGetValue(fileName, out name))
                {
                    var relativePath = Catel.IO.Path.GetRelativePath(fileName, project.Location);
                    name = relativePath;

                    Log.Debug($"Mapped '{fileName}' => '{name}'");
                    _projectFileNameToName[fileName] = name;
                    _nameToProjectFileName[name] = fileName;
                }

                return name;
            }
        }

        /// <summary>
        /// The base implementation lists no files, so GetNames yields nothing until a derived class
        /// overrides this.
        /// </summary>
        protected virtual List<string> GetProjectFileNames(IProject project)
        {
            return new List<string>();
        }
        #endregion
    }
}
