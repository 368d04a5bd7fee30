/*
 * Extends the library's workspace storage so that the workspaces of the currently loaded or
 * loading project are offered alongside the global ones. Loading reads the given folder through
 * the base class first. It then finds the project's workspace folder from the project settings and
 * Scope, and appends those workspaces in group "Project", marked as not persisted, editable or
 * deletable. Saving passes only workspaces without a group to the base class, so project
 * workspaces are never written into the global folder.
 */
namespace Brireren.WorkspaceManagement
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Brireren.ProjectManagement;
    using Brireren.Services;

    using Catel;
    using Catel.Logging;
    using Catel.Runtime.Serialization;
    using Catel.Runtime.Serialization.Xml;

    using Orc.FileSystem;
    using Orc.ProjectManagement;
    using Orc.WorkspaceManagement;
    using IWorkspaceManager = Orc.WorkspaceManagement.IWorkspaceManager;

    public class WorkspacesStorageService : Orc.WorkspaceManagement.WorkspacesStorageService
    {
        #region Fields
        private readonly IProjectManager _projectManager;
        private readonly IProjectSettingsSerializationService _projectSettingsSerializationService;
        private readonly IProjectSettingLocationService _projectSettingLocationService;
        #endregion

        #region Fields
        private static readonly ILog Log = LogManager.GetLogger(typeof(WorkspacesStorageService));
        #endregion

        #region Constructors
        public WorkspacesStorageService(ISerializationManager serializationManager, IXmlSerializer xmlSerializer, IFileService fileService,
            IDirectoryService directoryService, IProjectManager projectManager, IProjectSettingsSerializationService projectSettingsSerializationService,
            IProjectSettingLocationService projectSettingLocationService)
            : base(serializationManager, xmlSerializer, fileService, directoryService)
        {
            Argument.IsNotNull(() => projectManager);
            Argument.IsNotNull(() => projectSettingsSerializationService);
            Argument.IsNotNull(() => projectSettingLocationService);

            _projectManager = projectManager;
            _projectSettingsSerializationService = projectSettingsSerializationService;
            _projectSettingLocationService = projectSettingLocationService;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Passed to the project setting location service to pick the workspace folder within the
        /// project settings; a null value is passed on as it is.
        /// </summary>
        public string? Scope { get; set; }
        #endregion

        #region Methods
        public override async Task<IEnumerable<IWorkspace>> LoadWorkspacesAsync(string path)
        {
            var workspaces = new List<IWorkspace>();

            // Global workspaces come first in the returned list, and project workspaces follow
            // them.
            workspaces.AddRange(await base.LoadWorkspacesAsync(path));

            // Check if we should load project specific workspaces
            var loadedProject = _projectManager.GetCurrentlyLoadedOrLoadingProject();
            // With no project, only the workspaces from path are returned.
            if (loadedProject is not null)
            {
                // Settings are read from the project's location on every load, so changes to them
                // apply the next time workspaces are loaded.
                var projectSettings = await _projectSettingsSerializationService.LoadProjectSettingsForLocationAsync(loadedProject.Location);
                var scopedPath = _projectSettingLocationService.GetWorkspacesDirectory(projectSettings, Scope);
                // A missing folder is not an error; the project just adds nothing.
                if (_directoryService.Exists(scopedPath))
                {
                    Log.Debug($"Loading project specific workspaces from '{scopedPath}'");

                    foreach (var workspace in await base.LoadWorkspacesAsync(scopedPath))
                    {
                        // Project specific workspaces have different properties
                        workspace.WorkspaceGroup = "Project";
                        // Together with the non-empty group, these flags keep the workspace from
                        // being saved, edited or deleted as a global one.
                        workspace.Persist = false;
                        workspace.CanEdit = false;
                        workspace.CanDelete = false;

                        workspaces.Add(workspace);
                    }
                }
            }

            // The list holds the global workspaces and, if any, the project workspaces.
            return workspaces;
        }

        /// <summary>
        /// IsNullOrWhiteSpace means a workspace whose group is only spaces still counts as global,
        /// while any named group, not only "Project", is left out.
        /// </summary>
        public override async Task SaveWorkspacesAsync(string path, IEnumerable<IWorkspace> workspaces)
        {
            // Only save global workspaces, not project specific workspaces
            await base.SaveWorkspacesAsync(path, workspaces.Where(x => string.IsNullOrWhiteSpace(x.WorkspaceGroup)));
        }
        #endregion
    }
}
