/*
 * After every project activation, including a switch to no project, marks all registered commands
 * for re-evaluation on the UI thread. Their enabled states then reflect the newly active project.
 * The base handler runs first, and the invalidation is awaited, so activation finishes only after
 * the refresh has been queued.
 */
namespace Brireren.ProjectManagement
{
    using System.Threading.Tasks;
    using Catel;
    using Catel.MVVM;
    using Catel.Services;
    using Orc.ProjectManagement;

    public class CommandsProjectWorkflowItem : ProjectManagerWorkflowItemBase
    {
        #region Fields
        private readonly ICommandManager _commandManager;

        private readonly IDispatcherService _dispatcherService;
        #endregion

        #region Constructors
        public CommandsProjectWorkflowItem(IDispatcherService dispatcherService, ICommandManager commandManager)
        {
            Argument.IsNotNull(() => dispatcherService);
            Argument.IsNotNull(() => commandManager);
            
            _dispatcherService = dispatcherService;
            _commandManager = commandManager;
        }
        #endregion

        #region Methods
        public override async Task ActivatedAsync(IProject oldProject, IProject newProject)
        {
            // The base runs first, so the invalidation happens after the active project is in
            // place.
            await base.ActivatedAsync(oldProject, newProject);

            // Command state feeds bound controls, so invalidation is marshaled to the dispatcher
            // thread.
            await _dispatcherService.InvokeAsync(() =>
            {
                _commandManager.InvalidateCommands();
            });
        }
        #endregion
    }
}
