/*
 * Collects the user's editable filter schemes and custom workspaces from every registered filter
 * scheme manager and workspace manager, and writes them to one zip in the roaming application data
 * folder. ProvideAsync drives the whole flow. It turns each filter scheme into a FilterInfo
 * through CreateFilterInfo and each workspace into a WorkspaceInfo through CreateWorkspaceInfo. It
 * then merges duplicates across managers and hands one WorkspaceSerializationInfo to the zip
 * service. No state is kept between calls besides the injected services.
 */
namespace Brireren.Services
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Xml.Linq;

    using Catel;
    using Catel.IO;
    using Catel.Logging;
    using Catel.IoC;
    using Catel.Reflection;
    using Catel.Services;

    using Orc.FileSystem;
    using Orc.FilterBuilder;
    using Orc.SupportPackage;
    using Orc.WorkspaceManagement;

    using Brireren.Models;

    public class WorkspacesSupportPackageProvider : SupportPackageProviderBase
    {
        #region Fields
        private static readonly ILog Log = LogManager.GetLogger(typeof(WorkspacesSupportPackageProvider));

        private readonly IZipWorkspacesService _zipWorkspacesService;
        private readonly IServiceLocator _serviceLocator;
        private readonly IDirectoryService _directoryService;
        private readonly IFileService _fileService;
        private readonly IAppDataService _appDataService;
        #endregion

        #region Constructors
        public WorkspacesSupportPackageProvider(IZipWorkspacesService zipWorkspacesService, IServiceLocator serviceLocator, IDirectoryService directoryService, IFileService fileService, IAppDataService appDataService)
        {
            Argument.IsNotNull(() => zipWorkspacesService);
            Argument.IsNotNull(() => serviceLocator);
            Argument.IsNotNull(() => directoryService);
            Argument.IsNotNull(() => fileService);
            Argument.IsNotNull(() => appDataService);

            _zipWorkspacesService = zipWorkspacesService;
            _serviceLocator = serviceLocator;
            _directoryService = directoryService;
            _fileService = fileService;
            _appDataService = appDataService;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Read-only schemes and default workspaces are left out, so only items the user can change
        /// reach the archive.
        /// </summary>
        public override async Task ProvideAsync(ISupportPackageContext supportPackageContext)
        {
            var workspaceSerializationInfo = new WorkspaceSerializationInfo();

            var filters = new List<FilterInfo>();
            var workspaces = new List<WorkspaceInfo>();

            foreach (var filterSchemeManager in _serviceLocator.ResolveTypes<IFilterSchemeManager>())
            {
                var filterSchemes = filterSchemeManager.FilterSchemes.Schemes
                    .Where(x => !x.IsReadOnly);

                foreach (var filterScheme in filterSchemes.Select(x => CreateFilterInfo(filterSchemeManager, x)))
                {
                    if (filterScheme is null)
                    {
                        continue;
                    }

                    // Duplicates are matched by title, ignoring case. The earlier entry is removed
                    // and the new one appended, so the last manager wins. For example, "Sales"
                    // from manager A followed by "sales" from manager B leaves only B's entry, at
                    // the end of the list.
                    var existingInfo = filters.FirstOrDefault(x => x.Title.EqualsIgnoreCase(filterScheme.Title));
                    if (existingInfo is not null)
                    {
                        filters.Remove(existingInfo);
                    }

                    // Every collected item is flagged as selected before export.
                    filterScheme.IsSelected = true;

                    filters.Add(filterScheme);
                }
            }

            foreach (var workspaceManager in _serviceLocator.ResolveTypes<IWorkspaceManager>())
            {
                var workspaceList = workspaceManager.Workspaces
                   .Where(x => !x.IsDefault());

                foreach (var workspaceInfo in workspaceList.Select(workspace => CreateWorkspaceInfo(workspaceManager, workspace)))
                {
                    if (workspaceInfo is null)
                    {
                        continue;
                    }

                    // Workspaces are merged the same way, but keyed on the file name of the
                    // matching XML rather than the title.
                    var existingInfo = workspaces.FirstOrDefault(x => x.FileName.EqualsIgnoreCase(workspaceInfo.FileName));
                    if (existingInfo is not null)
                    {
                        workspaces.Remove(existingInfo);
                    }

                    workspaceInfo.IsSelected = true;

                    workspaces.Add(workspaceInfo);
                }
            }

            // Workspaces and filters stay in the order the merge loops left them.
            workspaceSerializationInfo.Workspaces.AddRange(workspaces);
            workspaceSerializationInfo.Filters.AddRange(filters);

            // The archive is written into the roaming directory returned by the app data service.
            await _zipWorkspacesService.ExportAsync(System.IO.Path.Combine(_appDataService.GetApplicationDataDirectory(ApplicationDataTarget.UserRoaming), "workspaces.zip"), workspaceSerializationInfo);
        }

        private FilterInfo CreateFilterInfo(IFilterSchemeManager filterSchemeManager, FilterScheme filterScheme)
        {
            // The file name is read from the private instance field "_lastFileName" declared on
            // FilterSchemeManager, because IFilterSchemeManager does not expose it.
            var fi = typeof(FilterSchemeManager).GetFieldEx("_lastFileName", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            var lastFilename = (string)fi.GetValue(filterSchemeManager);

            // Scope is kept only when the manager's scope is a string. Any other scope type
            // becomes null through the "as" cast.
            return new FilterInfo(filterScheme.Title, filterScheme, lastFilename)
            {
                Scope = filterSchemeManager.Scope as string
            };
        }

        /// <summary>
        /// Scans only the top level of the manager's base directory for "*.xml" files. It returns
        /// the first file whose root element is "Workspace", with the name compared ignoring case,
        /// and whose first "Title" child exactly equals the workspace title. If no file matches, it
        /// returns null, and ProvideAsync skips that workspace.
        /// </summary>
        private WorkspaceInfo CreateWorkspaceInfo(IWorkspaceManager workspaceManager, IWorkspace workspace)
        {
            WorkspaceInfo workspaceInfo = null;

            var files = _directoryService.GetFiles(workspaceManager.BaseDirectory, "*.xml", SearchOption.TopDirectoryOnly);
            foreach (var file in files)
            {
                try
                {
                    var xml = _fileService.ReadAllText(file);

                    var xDocument = XDocument.Parse(xml);
                    if ((xDocument.Root is null) || (!xDocument.Root.Name.LocalName.EqualsIgnoreCase("Workspace")))
                    {
                        Log.Debug("Skipped file '{0}', because is not a workspace file", file);
                        continue;
                    }

                    var xTitle = xDocument.Root.Elements(XName.Get("Title")).FirstOrDefault()?.Value;
                    // The title comparison is ordinal and case-sensitive, unlike the root-name
                    // check. A file without a Title element gives null and is skipped, since a
                    // workspace title is compared against it.
                    if (workspace.Title != xTitle)
                    {
                        Log.Debug("Skipped workspace file '{0}', because title '{1}' doesn't match with the expected one '{2}'", file, xTitle, workspace.Title);
                        continue;
                    }

                    workspaceInfo = new WorkspaceInfo(xTitle, file);
                    break;
                }
                catch (Exception ex)
                {
                    Log.Warning(ex);

                    // Keep searching
                }
            }

            return workspaceInfo;
        }
        #endregion
    }
}
