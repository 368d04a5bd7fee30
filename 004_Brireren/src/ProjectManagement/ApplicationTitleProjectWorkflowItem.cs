/*
 * Refreshes the application title on every project activation, then runs the base workflow
 * handling.
 */
namespace Brireren.ProjectManagement
{
    using System.Threading.Tasks;
    using Catel;
    using Catel.Logging;
    using Brireren.Services;
    using Orc.FilterBuilder;
    using Orc.ProjectManagement;

    public class ApplicationTitleProjectWorkflowItem : ProjectManagerWorkflowItemBase
    {
        private readonly IApplicationTitleService _applicationTitleService;

        public ApplicationTitleProjectWorkflowItem(IApplicationTitleService applicationTitleService)
        {
            Argument.IsNotNull(() => applicationTitleService);

            _applicationTitleService = applicationTitleService;
        }

        /// <summary>
        /// The title is updated before the base call, on every activation, including one where
        /// newProject is null.
        /// </summary>
        public override Task ActivatedAsync(IProject oldProject, IProject newProject)
        {
            _applicationTitleService.UpdateTitle();

            return base.ActivatedAsync(oldProject, newProject);
        }
    }
}
