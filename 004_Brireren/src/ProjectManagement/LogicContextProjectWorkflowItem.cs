/*
 * Gives each project its own LogicContextService for the span of a refresh. RefreshingAsync
 * creates the service, registers it as ILogicContextService under the project's scope tag and
 * initializes it. The matching release happens when the refresh is canceled, fails, or completes
 * without a following activation. For a refresh that goes on to activation, the release happens
 * instead when that activation is canceled, fails or completes. Initialize and Release always
 * receive the same tag value, so the two calls pair up.
 */
namespace Brireren.ProjectManagement
{
    using System;
    using System.Threading.Tasks;
    using Catel;
    using Catel.Data;
    using Catel.IoC;
    using Brireren.Services;
    using Orc.ProjectManagement;

    public class LogicContextProjectWorkflowItem : ProjectManagerWorkflowItemBase
    {
        #region Fields
        private readonly IProjectScopeService _projectScopeService;
        private readonly IServiceLocator _serviceLocator;
        private readonly ITypeFactory _typeFactory;
        #endregion

        #region Constructors
        public LogicContextProjectWorkflowItem(IProjectScopeService projectScopeService, IServiceLocator serviceLocator, ITypeFactory typeFactory)
        {
            Argument.IsNotNull(() => serviceLocator);
            Argument.IsNotNull(() => typeFactory);
            Argument.IsNotNull(() => projectScopeService);

            _projectScopeService = projectScopeService;
            _serviceLocator = serviceLocator;
            _typeFactory = typeFactory;
        }
        #endregion

        #region Methods
        public override Task<bool> RefreshingAsync(IProject project)
        {
            // The context is registered before the base call, so it can already be resolved when
            // the base refresh logic runs.
            InitializeLogicContext(project, LogicContext.ProjectRefreshingAndActivating);
            return base.RefreshingAsync(project);
        }

        public override Task RefreshingCanceledAsync(IProject project)
        {
            ReleaseLogicContext(project, LogicContext.ProjectRefreshingAndActivating);
            return base.RefreshingCanceledAsync(project);
        }

        public override Task RefreshingFailedAsync(IProject project, Exception exception, IValidationContext validationContext)
        {
            ReleaseLogicContext(project, LogicContext.ProjectRefreshingAndActivating);
            return base.RefreshingFailedAsync(project, exception, validationContext);
        }

        public override Task RefreshedAsync(IProject project)
        {
            // Raised after the refresh's activation, if any; the context is released here only when
            // no activation hook has released it already.
            var projectScope = _projectScopeService.GetScope(project);
            if (_serviceLocator.ResolveType<ILogicContextService>(tag: projectScope).IsInContext(LogicContext.ProjectRefreshingAndActivating))
            {
                ReleaseLogicContext(project, LogicContext.ProjectRefreshingAndActivating);
            }

            return base.RefreshedAsync(project);
        }

        public override Task ActivationCanceledAsync(IProject project)
        {
            // Only RefreshingAsync creates a context, so only projects for which
            // IsRefreshingAndActivating is true are released here. A null project counts as false.
            if (project?.IsRefreshingAndActivating() ?? false)
            {
                ReleaseLogicContext(project, LogicContext.ProjectRefreshingAndActivating);
            }

            return base.ActivationCanceledAsync(project);
        }

        public override Task ActivationFailedAsync(IProject project, Exception exception, IValidationContext validationContext)
        {
            if (project?.IsRefreshingAndActivating() ?? false)
            {
                ReleaseLogicContext(project, LogicContext.ProjectRefreshingAndActivating);
            }

            return base.ActivationFailedAsync(project, exception, validationContext);
        }

        public override Task ActivatedAsync(IProject oldProject, IProject newProject)
        {
            // A successful activation that follows a refresh is where that refresh's context is
            // released.
            if (newProject?.IsRefreshingAndActivating() ?? false)
            {
                ReleaseLogicContext(newProject, LogicContext.ProjectRefreshingAndActivating);
            }

            return base.ActivatedAsync(oldProject, newProject);
        }

        private void InitializeLogicContext(IProject project, object Tag)
        {
            var projectScope = _projectScopeService.GetScope(project);
            var logicContextInstance = _typeFactory.CreateInstance<LogicContextService>();
            // Registering under the scope tag keeps the contexts of different projects apart. Each
            // refresh of a project registers a new instance for that project's scope.
            _serviceLocator.RegisterInstance(typeof(ILogicContextService), logicContextInstance, projectScope);
            logicContextInstance.Initialize(Tag);
        }

        private void ReleaseLogicContext(IProject project, object Tag)
        {
            var projectScope = _projectScopeService.GetScope(project);
            // Looks up the instance registered for the same scope tag that InitializeLogicContext
            // used.
            var logicContextInstance = _serviceLocator.ResolveType<ILogicContextService>(tag: projectScope);
            logicContextInstance.Release(Tag);
        }
        #endregion
    }
}
