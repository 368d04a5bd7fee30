/*
 * Packs saved filter schemes and workspace files into a zip archive, lists what an archive holds,
 * and writes the chosen items back to disk. Export groups filters by their source file and
 * re-serializes the selected schemes into one temporary filters.xml per group under the "filters"
 * folder of the archive. Selected workspace files are added as they are under "workspaces".
 * Folders inside the active project's filter or workspace directory get a bracketed root marker,
 * so import can map them to whatever project is active then. ImportMetadataAsync fills a
 * WorkspaceSerializationInfo for the user to choose from, and ImportAsync then acts on its
 * IsSelected flags and OverwriteExistingFiles.
 */
namespace Brireren.Services
{
    using Catel;
    using Catel.IO;
    using Catel.IoC;
    using Catel.Logging;
    using Catel.Services;
    using Brireren.Models;
    using Ionic.Zip;
    using Orc.FileSystem;
    using Orc.FilterBuilder;
    using Orc.ProjectManagement;
    using Orc.WorkspaceManagement;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Xml.Linq;
    using Path = System.IO.Path;

    public sealed class ZipWorkspacesService : IZipWorkspacesService
    {
        #region Constants
        /// <summary>
        /// Top-level archive folders; on import, an entry counts as filters or workspaces only if
        /// its path starts with one of these, ignoring case.
        /// </summary>
        private const string FiltersRoot = "filters";
        private const string WorkspacesRoot = "workspaces";

        /// <summary>
        /// Written into archive paths in place of the active project's filter or workspace
        /// directory; GetTargetFileNameOnDisk strips them and resolves against the project that is
        /// active at import time.
        /// </summary>
        private const string FiltersRootReplacement = "[filtersroot]";
        private const string WorkspacesRootReplacement = "[workspacesroot]";
        #endregion

        #region Fields
        private static readonly ILog Log = LogManager.GetLogger(typeof(ZipWorkspacesService));

        private readonly IApplicationDataService _applicationDataService;
        private readonly IProjectSettingLocationService _projectSettingLocationService;
        private readonly IProjectManager _projectManager;
        private readonly IDirectoryService _directoryService;
        private readonly IFileService _fileService;
        private readonly IFilterSerializationService _filterSerializationService;
        private readonly IAppDataService _appDataService;

        private readonly IWorkspaceManager[] _workspaceManagers;
        #endregion

        #region Constructors
        public ZipWorkspacesService(IServiceLocator serviceLocator, IApplicationDataService applicationDataService, IProjectSettingLocationService projectSettingLocationService, 
            IProjectManager projectManager, IDirectoryService directoryService, IFileService fileService, IFilterSerializationService filterSerializationService,
            IAppDataService appDataService)
        {
            Argument.IsNotNull(() => serviceLocator);
            Argument.IsNotNull(() => applicationDataService);
            Argument.IsNotNull(() => projectSettingLocationService);
            Argument.IsNotNull(() => projectManager);
            Argument.IsNotNull(() => directoryService);
            Argument.IsNotNull(() => fileService);
            Argument.IsNotNull(() => filterSerializationService);
            Argument.IsNotNull(() => appDataService);

            // Collects an instance of every registration of IWorkspaceManager known to the service
            // locator, dropping anything that is not an IWorkspaceManager.
            _workspaceManagers = serviceLocator.ResolveTypes(typeof(IWorkspaceManager)).OfType<IWorkspaceManager>().ToArray();

            _applicationDataService = applicationDataService;
            _projectSettingLocationService = projectSettingLocationService;
            _projectManager = projectManager;
            _directoryService = directoryService;
            _fileService = fileService;
            _filterSerializationService = filterSerializationService;
            _appDataService = appDataService;
        }
        #endregion

        #region IZipWorkspacesService Members
        /// <summary>
        /// Only items with IsSelected set end up in the archive; all filters that came from one
        /// source file become a single filters.xml entry.
        /// </summary>
        public async Task ExportAsync(string packageFileName, WorkspaceSerializationInfo info)
        {
            Argument.IsNotNullOrWhitespace(() => packageFileName);
            Argument.IsNotNull(() => info);

            Log.Debug($"Exporting filters & workspaces in '{packageFileName}'...");

            using (var zip = new ZipFile())
            {
                // Export filters
                {
                    Log.Debug("Exporting filters");

                    var counter = 0;

                    // Grouping keeps schemes from the same file together so they go back into one
                    // file on import; for example, three filters from two files yield two archive
                    // entries.
                    foreach (var filtersPerFileName in info.Filters.GroupBy(x => x.FileName))
                    {
                        var directoryAndFileName = Path.GetDirectoryName(filtersPerFileName.Key);

                        var filterSchemes = new FilterSchemes();
                        foreach (var filter in filtersPerFileName)
                        {
                            if (filter.IsSelected)
                            {
                                Log.Debug($"Adding filter '{filter.FullTitle}' into '{packageFileName}'...");
                                filterSchemes.Schemes.Add(filter.FilterScheme);
                            }
                        }

                        // Used as the base of the archive path: source folder C:\P\Filters\Sub
                        // under filters directory C:\P\Filters yields archive folder
                        // filters\[filtersroot]\Sub.
                        var filtersDirectory = _projectSettingLocationService.GetFilterSchemesDirectory(_projectManager.ActiveProject);
                        var directoryPathInArchive = GetDirectoryPathInArchive(FiltersRoot, filtersDirectory, directoryAndFileName, FiltersRootReplacement);
                        // Each group gets its own numbered temporary folder, so the fixed name
                        // filters.xml does not make one group's file overwrite another's.
                        var streamDirectory = Path.Combine(Path.GetTempPath(), "ExportImport", "Export", $"{counter++}");
                        _directoryService.Create(streamDirectory);

                        var temporaryFile = Path.Combine(streamDirectory, "filters.xml");

                        await _filterSerializationService.SaveFiltersAsync(temporaryFile, filterSchemes);
                        // The file keeps its name inside the given archive folder, so every
                        // filters entry ends in filters.xml.
                        zip.AddFile(temporaryFile, directoryPathInArchive);
                    }
                }

                // Export workspaces
                {
                    foreach (var workspacesPerFileName in info.Workspaces.GroupBy(x => x.FileName))
                    {
                        Log.Debug("Exporting workspaces");

                        foreach (var workspace in workspacesPerFileName)
                        {
                            if (workspace.IsSelected)
                            {
                                var fileName = workspace.FileName;

                                Log.Debug($"Adding workspace '{workspace.FullTitle}' into '{packageFileName}'...");

                                var directoryAndFileName = Path.GetDirectoryName(fileName);
                                // A workspace file name with no directory part is not added to the
                                // archive.
                                if (!string.IsNullOrWhiteSpace(directoryAndFileName))
                                {
                                    var workspacesDirectory = _projectSettingLocationService.GetWorkspacesDirectory(_projectManager.ActiveProject);
                                    var directoryPathInArchive = GetDirectoryPathInArchive(WorkspacesRoot, workspacesDirectory, directoryAndFileName, WorkspacesRootReplacement);

                                    // Workspace files are not re-serialized; the file on disk is
                                    // added under its own name.
                                    zip.AddFile(fileName, directoryPathInArchive);
                                }
                            }
                        }
                    }
                }

                // Writes the archive to packageFileName; the temporary filters files are still on
                // disk at this point.
                zip.Save(packageFileName);
            }
        }

        /// <summary>
        /// Reads the archive without changing the project: filter entries are extracted to a
        /// temporary file and loaded, while workspace entries are parsed straight from the archive
        /// only to read their title.
        /// </summary>
        public async Task<WorkspaceSerializationInfo> ImportMetadataAsync(string packageFileName)
        {
            Argument.IsNotNullOrWhitespace(() => packageFileName);

            Log.Debug("Importing metadata for filters & workspaces...");

            var info = new WorkspaceSerializationInfo();

            using (var zip = new ZipFile(packageFileName))
            {
                foreach (var entry in zip.Entries)
                {
                    var counter = 0;
                    var directory = Path.Combine(Path.GetTempPath(), "ExportImport", "Import", $"{counter++}");

                    if (entry.IsDirectory)
                    {
                        continue;
                    }

                    var itemInArchive = entry.FileName;
                    // Example: an entry named filters/[filtersroot]/filters.xml matches here.
                    if (itemInArchive.StartsWithIgnoreCase(FiltersRoot))
                    {
                        _directoryService.Create(directory);

                        var temporaryFile = Path.Combine(directory, "filters.xml");

                        // Extracted to disk first because LoadFiltersAsync reads from a file path.
                        using (var stream = _fileService.Create(temporaryFile))
                        {
                            entry.Extract(stream);
                        }

                        var filters = await _filterSerializationService.LoadFiltersAsync(temporaryFile);

                        foreach (var filter in filters.Schemes)
                        {
                            // ImportAsync later matches selected FilterInfo items to schemes by
                            // this title, ignoring case.
                            info.Filters.Add(new FilterInfo(filter.Title, filter, temporaryFile));
                        }
                    }
                    else if (entry.FileName.StartsWithIgnoreCase(WorkspacesRoot))
                    {
                        using (var stream = entry.OpenReader())
                        {
                            var doc = XDocument.Load(stream);
                            // Only XML whose root element is named Workspace, in any case, is
                            // offered for import.
                            if (doc?.Root == null || !doc.Root.Name.LocalName.EqualsIgnoreCase("Workspace"))
                            {
                                Log.Debug($"Skipped file '{ itemInArchive }', because is not a workspace file");
                                // Leaving through continue still disposes the entry reader before
                                // the next entry is read.
                                continue;
                            }

                            var title = doc.Root.Elements(XName.Get("Title")).FirstOrDefault()?.Value;
                            if (string.IsNullOrWhiteSpace(title))
                            {
                                Log.Debug($"Skipped workspace file '{ itemInArchive }', it doesn't have a title");
                                continue;
                            }

                            // The archive path is stored as the file name; ImportAsync matches
                            // selected workspaces against entry.FileName using exactly this value.
                            info.Workspaces.Add(new WorkspaceInfo(title, itemInArchive));
                        }
                    }
                    else
                    {
                        Log.Warning($"Could not determine type of '{ entry.FileName }', ignoring file");
                    }
                }
            }

            return info;
        }

        /// <summary>
        /// Expects an info produced by ImportMetadataAsync for the same package, with IsSelected
        /// set on the items to bring in.
        /// </summary>
        public async Task ImportAsync(string packageFileName, WorkspaceSerializationInfo info)
        {
            Argument.IsNotNullOrWhitespace(() => packageFileName);
            Argument.IsNotNull(() => info);

            Log.Debug($"Importing filters & workspaces...");

            using (var zip = new ZipFile(packageFileName))
            {
                foreach (var entry in zip.Entries)
                {
                    var counter = 0;
                    var directory = Path.Combine(Path.GetTempPath(), "ExportImport", "Import", $"{counter++}");

                    if (entry.IsDirectory)
                    {
                        continue;
                    }

                    var itemFileName = entry.FileName;
                    if (itemFileName.StartsWithIgnoreCase(FiltersRoot))
                    {
                        _directoryService.Create(directory);

                        var temporaryFile = Path.Combine(directory, "filters.xml");

                        using (var stream = _fileService.Create(temporaryFile))
                        {
                            entry.Extract(stream);
                        }

                        var filters = await _filterSerializationService.LoadFiltersAsync(temporaryFile);

                        // Resolves where the merged schemes are saved; null means the path falls
                        // outside the target directory.
                        var targetFileName = GetTargetFileNameOnDisk(FiltersRoot, FiltersRootReplacement, entry.FileName);
                        if (targetFileName == null)
                        {
                            Log.Warning($"Could not determine location of '{ entry.FileName }', ignoring file");
                            continue;
                        }

                        // Loading the existing file first means imported schemes are merged into
                        // it rather than replacing its contents.
                        var currentFilters = await _filterSerializationService.LoadFiltersAsync(targetFileName);
                        foreach (var temporaryFilterScheme in filters.Schemes)
                        {
                            // The match is by title only, not by source file, so selecting "Sales"
                            // imports every scheme with that title from every filters entry.
                            var filterToImport = info.Filters.FirstOrDefault(x => x.IsSelected && x.Title.EqualsIgnoreCase(temporaryFilterScheme.Title));
                            if (filterToImport != null)
                            {
                                // An existing scheme with the same title is left alone unless
                                // overwriting is allowed, in which case it is removed so the
                                // imported one takes its place.
                                var requestedFilterScheme = currentFilters.Schemes.FirstOrDefault(x => x.Title.EqualsIgnoreCase(temporaryFilterScheme.Title));
                                if (requestedFilterScheme != null)
                                {
                                    if (!info.OverwriteExistingFiles)
                                    {
                                        Log.Debug($"Not importing filter '{temporaryFilterScheme.Title}', filter already exists and overwrite is false");
                                        continue;
                                    }
                                    else
                                    {
                                        currentFilters.Schemes.Remove(requestedFilterScheme);
                                    }
                                }

                                Log.Debug($"Importing filter '{temporaryFilterScheme.Title}'");

                                currentFilters.Schemes.Add(temporaryFilterScheme);
                            }
                        }

                        // The target file is saved even when no scheme from this entry was
                        // selected.
                        await _filterSerializationService.SaveFiltersAsync(targetFileName, currentFilters);
                    }
                    else if (entry.FileName.StartsWithIgnoreCase(WorkspacesRoot))
                    {
                        // Matching uses the archive path that ImportMetadataAsync stored in
                        // WorkspaceInfo.FileName.
                        var workspaceToImport = info.Workspaces.FirstOrDefault(x => x.IsSelected && x.FileName.EqualsIgnoreCase(entry.FileName));
                        if (workspaceToImport != null)
                        {
                            var targetFileName = GetTargetFileNameOnDisk(WorkspacesRoot, WorkspacesRootReplacement, entry.FileName);
                            if (targetFileName == null)
                            {
                                Log.Warning($"Could not determine location of '{ entry.FileName }', ignoring file");
                                continue;
                            }

                            // Overwrite is decided purely by whether the target file already
                            // exists.
                            if (!info.OverwriteExistingFiles && _fileService.Exists(targetFileName))
                            {
                                Log.Debug($"Not importing workspace '{workspaceToImport.Title}', workspace already exists and overwrite is false");
                                continue;
                            }

                            Log.Debug($"Importing workspace '{workspaceToImport.Title}'");

                            // The entry's bytes are written unchanged to the resolved workspace
                            // file.
                            using (var fileStream = _fileService.Create(targetFileName))
                            {
                                entry.Extract(fileStream);
                            }
                        }
                    }
                    else
                    {
                        Log.Warning($"Could not determine type of '{ entry.FileName }', ignoring file");
                    }
                }
            }
        }

        /// <summary>
        /// Maps an archive entry name to a file on disk and creates its folder. Example:
        /// "filters/[filtersroot]/Sub/filters.xml" loses the marker and the "filters" prefix,
        /// leaving "//Sub/filters.xml", and becomes "Sub\filters.xml" under the project's filter
        /// directory. Without a marker, the path, prefix included, is placed under the roaming
        /// application data directory, for example "workspaces/a.xml" goes to that directory's
        /// workspaces\a.xml.
        /// </summary>
        private string GetTargetFileNameOnDisk(string itemsRootDirectoryInZip, string itemsRoot, string itemFileName)
        {
            var directory = _appDataService.GetApplicationDataDirectory(ApplicationDataTarget.UserRoaming);
            if (itemFileName.ContainsIgnoreCase(FiltersRootReplacement))
            {
                directory = _projectSettingLocationService.GetFilterSchemesDirectory(_projectManager.ActiveProject);
                itemFileName = itemFileName.Replace(FiltersRootReplacement, string.Empty);
                if (itemFileName.StartsWithIgnoreCase(itemsRootDirectoryInZip))
                {
                    itemFileName = itemFileName.Substring(itemsRootDirectoryInZip.Length);
                }
            }
            else if (itemFileName.ContainsIgnoreCase(WorkspacesRootReplacement))
            {
                directory = _projectSettingLocationService.GetWorkspacesDirectory(_projectManager.ActiveProject);
                itemFileName = itemFileName.Replace(WorkspacesRootReplacement, string.Empty);
                if (itemFileName.StartsWithIgnoreCase(itemsRootDirectoryInZip))
                {
                    itemFileName = itemFileName.Substring(itemsRootDirectoryInZip.Length);
                }
            }

            // Archive entry names use forward slashes; converting them and trimming the separators
            // keeps Path.Combine from treating the rest as a rooted path.
            var itemPath = itemFileName.Replace("/", "\\").Trim('\\');

            var fileName = Path.Combine(directory, itemPath);
            // Entries that resolve outside the base directory, for example through ".." segments,
            // give null, and callers log and skip them.
            if (!IsInsideDirectory(directory, fileName))
            {
                return null;
            }

            directory = Path.GetDirectoryName(fileName);

            // The parent folder is created here so callers can write the file right away.
            _directoryService.Create(directory);

            return fileName;
        }

        /// <summary>
        /// Both paths are made absolute before comparison; an empty directory stands for the
        /// current directory.
        /// </summary>
        private static bool IsInsideDirectory(string directory, string fileName)
        {
            var basePath = Path.GetFullPath(string.IsNullOrEmpty(directory) ? "." : directory);
            // The trailing separator stops a sibling such as C:\Data2 from counting as inside
            // C:\Data.
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }

            var fullPath = Path.GetFullPath(fileName);
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Builds the archive folder for an item folder. Inside itemsRoot, the rest of the path
        /// goes after the root marker: itemsRoot C:\P\W and itemDirectory C:\P\W\A give
        /// "[workspacesroot]\A", combined to "workspaces\[workspacesroot]\A". Otherwise the roaming
        /// application data directory's length and the separator after it are cut off the front
        /// of itemDirectory, so the archive path stays under its root folder.
        /// </summary>
        private string GetDirectoryPathInArchive(string itemsRootDirectoryInZip, string itemsRoot, string itemDirectory, string rootInArchive)
        {
            var path = string.Empty;

            if (!string.IsNullOrWhiteSpace(itemsRoot) && itemDirectory.StartsWithIgnoreCase(itemsRoot))
            {
                path = rootInArchive;

                var diff = itemDirectory.Substring(itemsRoot.Length);
                // Makes sure a separator follows the marker; when the remainder is empty, the
                // result is just the marker followed by a separator.
                if (!diff.StartsWith("\\"))
                {
                    path += "\\";
                }

                path += diff;
            }
            else
            {
                itemsRoot = _appDataService.GetApplicationDataDirectory(ApplicationDataTarget.UserRoaming);
                path = itemDirectory.Substring(itemsRoot.Length).TrimStart('\\', '/');
            }

            return Path.Combine(itemsRootDirectoryInZip, path);
        }
        #endregion
    }
}
