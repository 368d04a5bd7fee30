/*
 * Extends the Orc workspace provider base by requiring a dispatcher service at construction and
 * exposing it to derived providers; a null service is rejected by the argument check.
 */
namespace Brireren.WorkspaceManagement.Providers
{
    using Catel;
    using Catel.IoC;
    using Catel.Services;
    using Brireren.Services;
    using Orc.WorkspaceManagement;

    public abstract class WorkspaceProviderBase : Orc.WorkspaceManagement.WorkspaceProviderBase
    {
        #region Constructors
        protected WorkspaceProviderBase(IWorkspaceManager workspaceManager, IServiceLocator serviceLocator, IDispatcherService dispatcherService)
            : base(workspaceManager, serviceLocator)
        {
            Argument.IsNotNull(() => dispatcherService);

            DispatcherService = dispatcherService;
        }
        #endregion
        /// <summary>
        /// Set once in the constructor and not null afterwards.
        /// </summary>
        protected Catel.Services.IDispatcherService DispatcherService
        {
            get; private set;
        }
    }
}
