/*
 * Generic base for project commands that passes its single parameter type as both type arguments
 * of the two-parameter ProjectCommandContainerBase.
 */
using Catel;
using Catel.MVVM;
using Catel.Services;
using Orc.ProjectManagement;

namespace Brireren;

public abstract class ProjectCommandContainerBase<TParameter> : ProjectCommandContainerBase<TParameter, TParameter>
{
    protected ProjectCommandContainerBase(string commandName, ICommandManager commandManager, 
        IProjectManager projectManager, IDispatcherService dispatcherService)
        : base(commandName, commandManager, projectManager, dispatcherService)
    {
    }
}
