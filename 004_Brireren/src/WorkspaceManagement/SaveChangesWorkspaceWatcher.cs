/*
 * Asks the user what to do with unsaved changes before the workspace manager moves away from a
 * dirty workspace. With no previous workspace, or a clean one, the decision is left to the default
 * handling. Otherwise the changes service is run against the manager registered for the old
 * workspace's scope, and its answer is returned.
 */
namespace Brireren.WorkspaceManagement
{
    using System.Threading.Tasks;

    using Catel;
    using Catel.IoC;

    using Brireren.Services;

    using Orc.WorkspaceManagement;

    using IWorkspaceManager = Orc.WorkspaceManagement.IWorkspaceManager;

    public class SaveChangesWorkspaceWatcher : WorkspaceWatcherBase
    {
        #region Fields
        private readonly ISaveWorkspaceChangesService _saveWorkspaceChangesService;
        private readonly IServiceLocator _serviceLocator;
        #endregion

        #region Constructors
        public SaveChangesWorkspaceWatcher(IWorkspaceManager workspaceManager, ISaveWorkspaceChangesService saveWorkspaceChangesService)
            : base(workspaceManager)
        {
            Argument.IsNotNull(() => saveWorkspaceChangesService);

            _saveWorkspaceChangesService = saveWorkspaceChangesService;
            // Kept so that the manager for the old workspace's scope can be resolved, which may be
            // a different manager from the one given to the base class.
            _serviceLocator = this.GetServiceLocator();
        }
        #endregion

        #region Methods
        protected override async Task<bool> OnWorkspaceUpdatingAsync(IWorkspace oldWorkspace, IWorkspace newWorkspace, bool isRefresh)
        {
            // With no previous workspace, as on the first load, there is nothing to save.
            if (oldWorkspace is null)
            {
                return true;
            }

            // A clean workspace is handled by the base behavior.
            if (!await WorkspaceManager.IsWorkspaceDirtyAsync(oldWorkspace))
            {
                return await base.OnWorkspaceUpdatingAsync(oldWorkspace, newWorkspace, isRefresh);
            }

            // The prompt acts on the manager of the old workspace's Scope, which is not
            // necessarily WorkspaceManager.
            var currentWorkspaceManager = _serviceLocator.ResolveType<IWorkspaceManager>(oldWorkspace.Scope);
            var canUpdate = await _saveWorkspaceChangesService.HandleWorkspaceChangesAsync(currentWorkspaceManager, "Updating workspace");

            return canUpdate;
        }
        #endregion
    }
}
