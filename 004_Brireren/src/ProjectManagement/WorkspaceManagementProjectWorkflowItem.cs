/*
 * Plugs project-scoped workspace management into the base workflow and hands workspace manager
 * setup to a function supplied by the caller. WorkspaceManagerInitializer must be set before the
 * base initializes a workspace manager. While it is null, InitializeWorkspaceManagerAsync throws a
 * NullReferenceException instead of returning a task.
 */
namespace Brireren.ProjectManagement
{
    using System;
    using System.Threading.Tasks;

    using Catel.IoC;

    using Brireren.Services;

    using Orc.ProjectManagement;
    using Orc.WorkspaceManagement;

    internal sealed class WorkspaceManagementProjectWorkflowItem : WorkspaceManagementProjectWorkflowItemBase
    {
        public WorkspaceManagementProjectWorkflowItem(IProjectManager projectManager, IProjectStateService projectStateService, IProjectSettingsService projectSettingsService, ISaveWorkspaceChangesService saveWorkspaceChangesService, IProjectScopeService projectScopeService, IProjectSettingLocationService projectSettingLocationService, IServiceLocator serviceLocator)
            : base(projectManager, projectStateService, projectSettingsService, saveWorkspaceChangesService, projectScopeService, projectSettingLocationService, serviceLocator)
        {
        }

        public Func<IWorkspaceManager, Task> WorkspaceManagerInitializer { get; set; }

        protected override Task InitializeWorkspaceManagerAsync(IWorkspaceManager workspaceManager) => WorkspaceManagerInitializer(workspaceManager);
    }
}
