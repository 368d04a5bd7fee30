/*
 * On application exit, checks that open projects have their changes saved, records the last loaded
 * project, and then closes every project while a please-wait indicator shows progress. Both
 * overrides return false to stop the sequence early, and they call the base implementation only
 * when every project has passed. Only projects that derive from ProjectBase take part.
 */
namespace Brireren
{
    using System.Linq;
    using System.Threading.Tasks;
    using Catel;
    using Catel.Configuration;
    using Catel.IoC;
    using Catel.Logging;
    using Catel.Services;
    using Orc.ProjectManagement;
    using Orchestra;
    using Brireren.Services;

    public class ProjectManagementCloseApplicationWatcher : CloseApplicationWatcherBase
    {
        private static readonly ILog Log = LogManager.GetCurrentClassLogger();

        private readonly IConfigurationService _configurationService;
        private readonly ILastLoadedProjectService _lastLoadedProjectService;
        private readonly ISaveProjectChangesService _saveProjectChangesService;
        private readonly IPleaseWaitService _pleaseWaitService;
        /// <summary>
        /// Protected so that derived watchers can reach the same project manager.
        /// </summary>
        protected readonly IProjectManager ProjectManager;

        public ProjectManagementCloseApplicationWatcher(IProjectManager projectManager, IPleaseWaitService pleaseWaitService, IConfigurationService configurationService, ILastLoadedProjectService lastLoadedProjectService,
            ISaveProjectChangesService saveProjectChangesService)
        {
            Argument.IsNotNull(() => projectManager);
            Argument.IsNotNull(() => pleaseWaitService);
            Argument.IsNotNull(() => configurationService);
            Argument.IsNotNull(() => lastLoadedProjectService);
            Argument.IsNotNull(() => saveProjectChangesService);

            ProjectManager = projectManager;
            _pleaseWaitService = pleaseWaitService;
            _configurationService = configurationService;
            _lastLoadedProjectService = lastLoadedProjectService;
            _saveProjectChangesService = saveProjectChangesService;
        }

        /// <summary>
        /// Reads a plugin-aware boolean setting that defaults to true when the setting is absent.
        /// </summary>
        private bool IsEnabled => _configurationService.GetPluginAwareValue<bool>("General.RememberLastProjectLocation", true);

        protected override async Task<bool> ClosingAsync()
        {
            // Disposing the scope at the end of the using block removes the please-wait indicator,
            // including on the early return.
            using (_pleaseWaitService.PushInScope())
            {
                // OrderByDescending on a bool puts true first, so dirty projects close before
                // clean ones. For example, [clean A, dirty B] closes B and then A.
                var projects = ProjectManager.Projects.OfType<ProjectBase>().OrderByDescending(x => x.IsDirty).ToArray();
                for (var i = 0; i < projects.Length; i++)
                {
                    var project = projects[i];

                    // By default clear this flag, in the worst case we re-save one time
                    project.ClearIsDirty();

                    // When CloseAsync returns false, the loop stops and the method returns false
                    // without calling the base ClosingAsync. Projects later in the array stay
                    // open.
                    var closed = (await ProjectManager.CloseAsync(project));
                    if (!closed)
                    {
                        return false;
                    }

                    // Reports progress with a one-based count after each close. With 3 projects
                    // it reports 1, 2 and 3 of 3.
                    _pleaseWaitService.UpdateStatus(i + 1, projects.Length);
                }
            }

            var closingCanceled = await base.ClosingAsync();

            return closingCanceled;
        }

        protected override async Task<bool> PrepareClosingAsync()
        {
            Log.Debug("Executing PrepareClosingAsync");

            var projects = ProjectManager.Projects.OfType<ProjectBase>().ToList();

            Log.Debug($"Running EnsureChangesSavedAsync() for {projects.Count} projects");

            foreach (var project in projects)
            {
                // The first project whose changes are not confirmed saved ends the method with
                // false. In that case the last loaded project is not recorded and the base is not
                // called.
                var result = await _saveProjectChangesService.EnsureChangesSavedAsync(project, SaveChangesReason.Closing);
                if (!result)
                {
                    return false;
                }
            }

            // Runs only after every project has passed its save check, and only with the setting
            // on.
            if (IsEnabled)
            {
                await _lastLoadedProjectService.SaveAsync();
            }

            var prepareClosingCanceled = await base.PrepareClosingAsync();

            return prepareClosingCanceled;
        }
    }
}
