/*
 * Updates the application title when the active project changes by forwarding the activation hook
 * to an ApplicationTitleProjectWorkflowItem.
 */
using Catel;
using Catel.IoC;
using Catel.Services;
using Brireren.Services;
using Orc.ProjectManagement;
using System.Threading.Tasks;

namespace Brireren.ProjectManagement
{
    /// <summary>
    /// Project watcher for <see cref="ApplicationTitleProjectWorkflowItem"/>.
    /// </summary>
    public class ApplicationTitleProjectWatcher : ProjectWatcherBase
    {
        #region Fields
        private readonly ApplicationTitleProjectWorkflowItem _applicationTitleProjectWorkflowItem;
        #endregion

        #region Constructors
        public ApplicationTitleProjectWatcher(IProjectManager projectManager, IApplicationTitleService applicationTitleService, ITypeFactory typeFactory)
            : base(projectManager)
        {
            Argument.IsNotNull(() => typeFactory);

            // The type factory builds the item and resolves its constructor dependencies from the
            // container; the watcher keeps only the item.
            _applicationTitleProjectWorkflowItem = typeFactory.CreateInstance<ApplicationTitleProjectWorkflowItem>();
        }
        #endregion

        protected override Task OnActivatedAsync(IProject oldProject, IProject newProject)
        {
            // The item's task is returned, so whoever awaits this hook also waits for the title
            // update.
            return _applicationTitleProjectWorkflowItem.ActivatedAsync(oldProject, newProject);
        }
    }
}
