/*
 * Picks one project folder to include in a support package, trying sources in order of preference.
 * It tries the active project first, then the last activated project. Failing both, it takes the
 * most recently used item, as a loaded project or as a path on disk. Each candidate path becomes a
 * directory: an existing folder is used as is, otherwise its parent folder is taken if that
 * exists. At most one directory is yielded, and none if no source resolves.
 */
namespace Brireren.SupportPackages
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Catel;
    using Catel.Logging;
    using Orc.FileSystem;
    using Orc.ProjectManagement;
    using Orc.SupportPackage;
    using Orchestra.Services;

    public class ProjectManagerSupportPackageContentProvider : ISupportPackageContentProvider
    {
        #region Fields
        private readonly IDirectoryService _directoryService;
        private readonly IFileService _fileService;
        private readonly IRecentlyUsedItemsService _recentlyUsedItemsService;
        private readonly IProjectActivationHistoryService _projectActivationHistoryService;
        private readonly IProjectManager _projectManager;

        private static readonly ILog Log = LogManager.GetLogger(typeof(ProjectManagerSupportPackageContentProvider));
        #endregion

        #region Constructors
        public ProjectManagerSupportPackageContentProvider(IProjectManager projectManager, IDirectoryService directoryService, IFileService fileService, IRecentlyUsedItemsService recentlyUsedItemsService,
            IProjectActivationHistoryService projectActivationHistoryService)
        {
            Argument.IsNotNull("projectManager", projectManager);
            Argument.IsNotNull("directoryService", directoryService);
            Argument.IsNotNull("fileService", fileService);

            _projectManager = projectManager;
            _directoryService = directoryService;
            _fileService = fileService;
            _recentlyUsedItemsService = recentlyUsedItemsService;
            _projectActivationHistoryService = projectActivationHistoryService;
        }
        #endregion

        #region ISupportPackageContentProvider Members
        /// <summary>
        /// This runs lazily as an iterator, so the project manager and history services are only
        /// queried when the caller enumerates.
        /// </summary>
        public IEnumerable<SupportPackageFileSystemArtifact> GetSupportPackageFileSystemArtifacts()
        {
            var activeProject = _projectManager.ActiveProject;

            var artifact = GetProjectSupportPackageDirectory("Active project", activeProject);
            if (artifact is not null)
            {
                // The yield break keeps the package to a single project directory once one is
                // found.
                yield return artifact;
                yield break;
            }

            var lastActiveProject = _projectActivationHistoryService.GetLastActiveProject();

            artifact = GetProjectSupportPackageDirectory("Last active project", lastActiveProject);
            if (artifact is not null)
            {
                yield return artifact;
                yield break;
            }

            // Different approach still ...
            if (_recentlyUsedItemsService.Items.Any())
            {
                // Takes the latest timestamp among recent items. When several items share it,
                // FirstOrDefault picks the first in Items order.
                var lastProjectDateTime = _recentlyUsedItemsService.Items.Max(x => x.DateTime);
                var location = _recentlyUsedItemsService.Items.FirstOrDefault(x => object.Equals(x.DateTime, lastProjectDateTime))?.Name;

                if (!string.IsNullOrWhiteSpace(location))
                {
                    // The path is matched against loaded projects ignoring case. If no loaded
                    // project matches, the helper receives null and returns null.
                    var loadedProject = _projectManager.Projects.FirstOrDefault(x => string.Equals(x.Location, location, StringComparison.InvariantCultureIgnoreCase));

                    artifact = GetProjectSupportPackageDirectory("Last loaded project", loadedProject);
                    if (artifact is not null)
                    {
                        yield return artifact;
                        yield break;
                    }

                    // When the item is not a loaded project, or its folder cannot be resolved
                    // through the project, the stored path itself is turned into a directory.
                    location = ToDirectoryPathOrNull(location);

                    if (!string.IsNullOrWhiteSpace(location))
                    {
                        // The description includes the resolved path, because no project title is
                        // available here.
                        yield return new SupportPackageDirectory($"Last loaded project directory ({location})", location, true);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null for a null project or a location whose folder cannot be resolved. Otherwise
        /// it builds the entry labeled with the project's title.
        /// </summary>
        private SupportPackageDirectory? GetProjectSupportPackageDirectory(string description, IProject? project)
        {
            if (project is null)
            {
                return null;
            }

            var directory = ToDirectoryPathOrNull(project.Location);
            if (!string.IsNullOrWhiteSpace(directory))
            {
                return new SupportPackageDirectory($"{description} directory ({project.Title})", directory, true);
            }

            return null;
        }

        /// <summary>
        /// A path that is an existing directory is returned unchanged, as for folder projects. Any
        /// other path is treated as a file, so C:\p\a.brireren gives C:\p. The result is null when there
        /// is no parent, such as for a root path, or when the parent does not exist.
        /// </summary>
        private string? ToDirectoryPathOrNull(string path)
        {
            if (!_directoryService.Exists(path))
            {
                path = Path.GetDirectoryName(path);
            }

            if (string.IsNullOrEmpty(path))
            {
                return null;
            }

            if (!_directoryService.Exists(path))
            {
                return null;
            }

            return path;
        }
        #endregion
    }
}
