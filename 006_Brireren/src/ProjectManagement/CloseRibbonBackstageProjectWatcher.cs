/*
 * Passes project manager lifecycle notifications to one workflow item, which closes the ribbon
 * backstage. The base watcher calls the activation, loading, saved and loaded overrides. Each
 * override hands the event data straight to the item and returns the item's task, so the
 * notification completes only after the backstage close. CloseOnProjectLoading is stored on the
 * item rather than here, so setting it on the watcher changes the item's loading rule at once.
 */
namespace Brireren.ProjectManagement
{
    using System.Threading.Tasks;
    using Catel;
    using Catel.IoC;
    using Catel.Logging;
    using Brireren.ProjectManagement.WorkflowItems;
    using Orc.ProjectManagement;

    public class CloseRibbonBackstageProjectWatcher : ProjectWatcherBase
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(CloseRibbonBackstageProjectWatcher));

        private readonly CloseRibbonBackstageProjectWorkflowItem _closeRibbonBackstageProjectWorkflowItem;

        public CloseRibbonBackstageProjectWatcher(IProjectManager projectManager, ITypeFactory typeFactory)
            : base(projectManager)
        {
            Argument.IsNotNull(() => typeFactory);

            // The item is created through the type factory so its constructor dependencies come
            // from the container. It is built once and shared by all four callbacks.
            _closeRibbonBackstageProjectWorkflowItem = typeFactory.CreateInstance<CloseRibbonBackstageProjectWorkflowItem>();
        }

        public bool CloseOnProjectLoading
        {
            get { return _closeRibbonBackstageProjectWorkflowItem.CloseOnProjectLoading; }
            set { _closeRibbonBackstageProjectWorkflowItem.CloseOnProjectLoading = value; }
        }
        protected override Task OnActivationAsync(ProjectUpdatingCancelEventArgs e)
        {
            // The item returns Task<bool>, but the override returns it as a plain Task, so its
            // allow-or-veto result is not passed on from here.
            return _closeRibbonBackstageProjectWorkflowItem.ActivationAsync(e.OldProject, e.NewProject, e.IsRefresh);
        }

        protected override Task OnLoadingAsync(ProjectCancelEventArgs e)
        {
            return _closeRibbonBackstageProjectWorkflowItem.LoadingAsync(e.Location);
        }

        protected override Task OnSavedAsync(IProject project)
        {
            return _closeRibbonBackstageProjectWorkflowItem.SavedAsync(project);
        }

        protected override Task OnLoadedAsync(IProject project)
        {
            return _closeRibbonBackstageProjectWorkflowItem.LoadedAsync(project);
        }
    }
}
