/*
 * Closes a project while a busy indicator is shown, then runs the base project command's
 * execution.
 */
using System.Threading.Tasks;
using Catel;
using Catel.MVVM;
using Catel.Services;
using Orc.ProjectManagement;

namespace Brireren;

public class ProjectCloseCommandContainer : ProjectCommandContainerBase
{
    private readonly IPleaseWaitService _pleaseWaitService;

    public ProjectCloseCommandContainer(ICommandManager commandManager, IProjectManager projectManager, 
        IPleaseWaitService pleaseWaitService, IDispatcherService dispatcherService)
        : base("Project.Close", commandManager, projectManager, dispatcherService)
    {
        Argument.IsNotNull(nameof(pleaseWaitService), pleaseWaitService);

        _pleaseWaitService = pleaseWaitService;
    }

    protected override async Task ExecuteAsync(object parameter)
    {
        using (_pleaseWaitService.PushInScope())
        {
            // An IProject parameter closes that project. Any other parameter, including null,
            // calls the project manager's CloseAsync with no arguments.
            if (parameter is not IProject project)
            {
                await ProjectManager.CloseAsync();
            }
            else
            {
                await ProjectManager.CloseAsync(project);
            }
        }

        // Called after the please-wait scope is disposed, so the busy indicator is gone before the
        // base step runs.
        await base.ExecuteAsync(parameter);
    }
}
