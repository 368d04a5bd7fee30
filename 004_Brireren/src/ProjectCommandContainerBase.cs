/*
 * Non-generic base for project commands whose parameter is untyped; it fixes the parameter type to
 * object.
 */
using Catel.MVVM;
using Catel.Services;
using Orc.ProjectManagement;

namespace Brireren;

public abstract class ProjectCommandContainerBase : ProjectCommandContainerBase<object>
{
    protected ProjectCommandContainerBase(string commandName, ICommandManager commandManager, 
        IProjectManager projectManager, IDispatcherService dispatcherService)
        : base(commandName, commandManager, projectManager, dispatcherService)
    {
    }
}
