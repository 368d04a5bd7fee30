// Stand-in for Orc.WorkspaceManagement, written for this project; holds only the members the project calls.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Catel;

namespace Orc.WorkspaceManagement
{
    public interface IWorkspaceManager
    {
        object Scope { get; set; }

        string BaseDirectory { get; }

        IWorkspace Workspace { get; }

        IEnumerable<IWorkspace> Workspaces { get; }

        IEnumerable<IWorkspaceProvider> Providers { get; }

        bool AutoRefreshEnabled { get; set; }

        event AsyncEventHandler<WorkspaceUpdatingEventArgs> WorkspaceUpdatingAsync;

        event EventHandler<WorkspaceUpdatedEventArgs> WorkspaceUpdated;

        event EventHandler<WorkspaceEventArgs> WorkspaceAdded;

        event EventHandler<WorkspaceEventArgs> WorkspaceRemoved;

        event EventHandler<EventArgs> WorkspaceSaved;

        Task InitializeAsync();

        Task SetWorkspaceSchemesDirectoryAsync(string directory, bool addDefaultWorkspaceIfNoWorkspacesAreFound = true, bool initialize = true, string defaultWorkspaceName = "Default", bool applyWorkspace = true);

        Task EnsureDefaultWorkspaceAsync(string defaultWorkspaceName = "Default", bool makeActiveIfNoneSelected = true);

        IWorkspace FindWorkspace(string title);

        Task AddAsync(IWorkspace workspace, bool makeActive = false);

        Task<bool> RemoveAsync(IWorkspace workspace);

        Task<bool> SetWorkspaceAsync(IWorkspace workspace);

        Task AddProviderAsync(IWorkspaceProvider provider, bool callApplyWorkspaceForCurrentWorkspace = false);

        Task<bool> RemoveProviderAsync(IWorkspaceProvider provider);

        Task GetInformationFromProvidersAsync(IWorkspace workspace);

        Task ApplyWorkspaceUsingProvidersAsync(IWorkspace workspace);

        Task StoreWorkspaceAsync(IWorkspace workspace = null);

        Task SaveAsync();

        Task StoreAndSaveAsync();

        Task<bool> CheckIsDirtyAsync();

        Task<bool> IsWorkspaceDirtyAsync(IWorkspace workspace);

        Task UpdateIsDirtyFlagAsync(IWorkspace workspace);
    }
}
