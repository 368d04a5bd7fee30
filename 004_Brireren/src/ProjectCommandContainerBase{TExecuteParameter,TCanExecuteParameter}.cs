/*
 * Base of the project commands: keeps the project manager and dispatcher for the derived commands
 * and re-evaluates CanExecute on the dispatcher whenever a project is activated.
 * The can-execute parameter type follows the execute parameter type here, because the command
 * container base takes one parameter type.
 */
using System.Threading.Tasks;
using Catel;
using Catel.MVVM;
using Catel.Services;
using Orc.ProjectManagement;

namespace Brireren;

public abstract class ProjectCommandContainerBase<TExecuteParameter, TCanExecuteParameter> : CommandContainerBase<TExecuteParameter>
{
    protected readonly IProjectManager ProjectManager;
    protected readonly IDispatcherService DispatcherService;

    protected ProjectCommandContainerBase(string commandName, ICommandManager commandManager,
        IProjectManager projectManager, IDispatcherService dispatcherService)
        : base(commandName, commandManager)
    {
        Argument.IsNotNull(() => projectManager);
        Argument.IsNotNull(() => dispatcherService);

        ProjectManager = projectManager;
        DispatcherService = dispatcherService;

        ProjectManager.ProjectActivatedAsync += OnProjectActivatedAsync;
    }

    private Task OnProjectActivatedAsync(object sender, ProjectUpdatedEventArgs e)
    {
        DispatcherService.BeginInvoke(() => InvalidateCommand(), true);

        return Task.CompletedTask;
    }
}
