/*
 * Closes the ribbon backstage at set points in the project lifecycle: after an activation, before
 * a load, and after a save or a load. Activation and loading first ask the base workflow item and
 * return false without closing if it refuses, so a vetoed step leaves the backstage as it was.
 * Loading also checks the active project and the CloseOnProjectLoading flag before closing. Saved
 * and loaded have no veto, so the base step always runs and then the backstage closes.
 */
namespace Brireren.ProjectManagement.WorkflowItems
{
    using System;
    using System.Threading.Tasks;
    using Catel;
    using Catel.Logging;
    using Brireren.Services;
    using Orc.ProjectManagement;

    public class CloseRibbonBackstageProjectWorkflowItem : ProjectManagerWorkflowItemBase
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(CloseRibbonBackstageProjectWorkflowItem));

        private readonly IRibbonInteractionService _ribbonInteractionService;
        private readonly IProjectManager _projectManager;

        /// <summary>
        /// Defaults to true, so any load made while a project is active closes the backstage unless
        /// a caller turns this off.
        /// </summary>
        public bool CloseOnProjectLoading { get; set; } = true;

        public CloseRibbonBackstageProjectWorkflowItem(IRibbonInteractionService ribbonInteractionService, IProjectManager projectManager)
        {
            Argument.IsNotNull(() => ribbonInteractionService);
            Argument.IsNotNull(() => projectManager);

            _ribbonInteractionService = ribbonInteractionService;
            _projectManager = projectManager;
        }

        public override async Task<bool> ActivationAsync(IProject oldProject, IProject newProject, bool isRefresh)
        {
            var result = await base.ActivationAsync(oldProject, newProject, isRefresh);
            if (!result)
            {
                return false;
            }

            await HideRibbonBackstageAsync();

            return true;
        }

        public override async Task<bool> LoadingAsync(string location)
        {
            var result = await base.LoadingAsync(location);
            if (!result)
            {
                return false;
            }

            var currentProject = _projectManager.ActiveProject;
            // With no active project the method returns before closing, so a first load leaves the
            // backstage open here; LoadedAsync still closes it once the load completes.
            if (currentProject is null)
            {
                // No current project, allow loading
                return true;
            }

            if (!CloseOnProjectLoading)
            {
                // If not configured, only close when the active project is being reloaded
                if (!string.Equals(currentProject.Location, location))
                {
                    return true;
                }
            }

            Log.Debug("Project being opened, closing ribbon backstage");

            await HideRibbonBackstageAsync();

            return true;
        }

        public override async Task SavedAsync(IProject project)
        {
            await base.SavedAsync(project);

            Log.Debug("Project has been saved, closing ribbon backstage");

            await HideRibbonBackstageAsync();
        }

        public override async Task LoadedAsync(IProject project)
        {
            await base.LoadedAsync(project);

            Log.Debug("Project has been loaded, closing ribbon backstage");

            await HideRibbonBackstageAsync();
        }

        private Task HideRibbonBackstageAsync()
        {
            return _ribbonInteractionService.CloseBackstageAsync();
        }
    }
}
