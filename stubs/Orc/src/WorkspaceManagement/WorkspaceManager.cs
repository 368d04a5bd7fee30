// Stand-in for Orc.WorkspaceManagement, written for this project; holds only the members the project calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Catel;
using Catel.IoC;
using Catel.Logging;

namespace Orc.WorkspaceManagement
{
    /// <summary>
    /// Keeps the workspaces of one scope, stores them through the storage service registered for
    /// that scope (or the default one), and lets the providers fill and apply each workspace.
    /// </summary>
    public class WorkspaceManager : IWorkspaceManager
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(WorkspaceManager));

        private readonly IServiceLocator _serviceLocator;
        private readonly IWorkspacesStorageService _defaultStorageService;
        private readonly List<IWorkspace> _workspaces = new List<IWorkspace>();
        private readonly List<IWorkspaceProvider> _providers = new List<IWorkspaceProvider>();
        private object _scope;

        public WorkspaceManager(IWorkspacesStorageService workspacesStorageService, IServiceLocator serviceLocator)
        {
            Argument.IsNotNull(nameof(workspacesStorageService), workspacesStorageService);
            Argument.IsNotNull(nameof(serviceLocator), serviceLocator);

            _defaultStorageService = workspacesStorageService;
            _serviceLocator = serviceLocator;
            BaseDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Workspaces");
        }

        public object Scope
        {
            get => _scope;
            set
            {
                _scope = value;
                foreach (var provider in Providers)
                {
                    provider.Scope = value;
                }
            }
        }

        public string BaseDirectory { get; private set; }

        public IWorkspace Workspace { get; private set; }

        public IEnumerable<IWorkspace> Workspaces => _workspaces.ToArray();

        public IEnumerable<IWorkspaceProvider> Providers => _providers.ToArray();

        public bool AutoRefreshEnabled { get; set; }

        public event AsyncEventHandler<WorkspaceUpdatingEventArgs> WorkspaceUpdatingAsync;

        public event EventHandler<WorkspaceUpdatedEventArgs> WorkspaceUpdated;

        public event EventHandler<WorkspaceEventArgs> WorkspaceAdded;

        public event EventHandler<WorkspaceEventArgs> WorkspaceRemoved;

        public event EventHandler<EventArgs> WorkspaceSaved;

        public async Task InitializeAsync()
        {
            var previousTitle = Workspace?.Title;
            var workspaces = (await GetStorageService().LoadWorkspacesAsync(BaseDirectory)).ToList();

            _workspaces.Clear();
            foreach (var workspace in workspaces)
            {
                workspace.Scope = Scope;
                _workspaces.Add(workspace);
            }

            var selected = (previousTitle is null ? null : FindWorkspace(previousTitle)) ?? _workspaces.FirstOrDefault(x => x.IsDefault) ?? _workspaces.FirstOrDefault();
            if (selected is not null)
            {
                await SetWorkspaceAsync(selected);
            }
            else
            {
                Workspace = null;
            }
        }

        public async Task SetWorkspaceSchemesDirectoryAsync(string directory, bool addDefaultWorkspaceIfNoWorkspacesAreFound = true, bool initialize = true, string defaultWorkspaceName = "Default", bool applyWorkspace = true)
        {
            Argument.IsNotNullOrWhitespace(nameof(directory), directory);

            BaseDirectory = directory;
            if (initialize)
            {
                await InitializeAsync();
            }

            if (addDefaultWorkspaceIfNoWorkspacesAreFound)
            {
                await EnsureDefaultWorkspaceAsync(defaultWorkspaceName, true);
            }

            if (applyWorkspace && Workspace is not null)
            {
                await ApplyWorkspaceUsingProvidersAsync(Workspace);
            }
        }

        public async Task EnsureDefaultWorkspaceAsync(string defaultWorkspaceName = "Default", bool makeActiveIfNoneSelected = true)
        {
            var defaultWorkspace = _workspaces.FirstOrDefault(x => x.IsDefault);
            if (defaultWorkspace is null)
            {
                defaultWorkspace = new Workspace
                {
                    Title = defaultWorkspaceName,
                    Scope = Scope,
                    IsDefault = true,
                    CanEdit = false,
                    CanDelete = false
                };

                await GetInformationFromProvidersAsync(defaultWorkspace);
                _workspaces.Insert(0, defaultWorkspace);
                WorkspaceAdded?.Invoke(this, new WorkspaceEventArgs(defaultWorkspace));
            }

            if (makeActiveIfNoneSelected && Workspace is null)
            {
                await SetWorkspaceAsync(defaultWorkspace);
            }
        }

        public IWorkspace FindWorkspace(string title) => _workspaces.FirstOrDefault(x => string.Equals(x.Title, title, StringComparison.OrdinalIgnoreCase));

        public async Task AddAsync(IWorkspace workspace, bool makeActive = false)
        {
            Argument.IsNotNull(nameof(workspace), workspace);

            if (!_workspaces.Contains(workspace))
            {
                workspace.Scope ??= Scope;
                _workspaces.Add(workspace);
                WorkspaceAdded?.Invoke(this, new WorkspaceEventArgs(workspace));
            }

            if (makeActive)
            {
                await SetWorkspaceAsync(workspace);
            }
        }

        public async Task<bool> RemoveAsync(IWorkspace workspace)
        {
            if (workspace is null || !workspace.CanDelete || !_workspaces.Remove(workspace))
            {
                return false;
            }

            if (ReferenceEquals(Workspace, workspace))
            {
                var next = _workspaces.FirstOrDefault(x => x.IsDefault) ?? _workspaces.FirstOrDefault();
                if (next is not null)
                {
                    await SetWorkspaceAsync(next);
                }
                else
                {
                    workspace.IsSelected = false;
                    Workspace = null;
                    WorkspaceUpdated?.Invoke(this, new WorkspaceUpdatedEventArgs(workspace, null));
                }
            }

            WorkspaceRemoved?.Invoke(this, new WorkspaceEventArgs(workspace));
            return true;
        }

        public async Task<bool> SetWorkspaceAsync(IWorkspace workspace)
        {
            var oldWorkspace = Workspace;
            var isRefresh = ReferenceEquals(oldWorkspace, workspace);

            var e = new WorkspaceUpdatingEventArgs(oldWorkspace, workspace, isRefresh);
            await WorkspaceUpdatingAsync.SafeInvokeAsync(this, e);
            if (e.Cancel)
            {
                Log.Debug("Changing the workspace to '{0}' was canceled", workspace?.Title);
                return false;
            }

            if (oldWorkspace is not null)
            {
                oldWorkspace.IsSelected = false;
            }

            Workspace = workspace;
            if (workspace is not null)
            {
                workspace.IsSelected = true;
                await ApplyWorkspaceUsingProvidersAsync(workspace);
            }

            WorkspaceUpdated?.Invoke(this, new WorkspaceUpdatedEventArgs(oldWorkspace, workspace, isRefresh));
            return true;
        }

        public async Task AddProviderAsync(IWorkspaceProvider provider, bool callApplyWorkspaceForCurrentWorkspace = false)
        {
            Argument.IsNotNull(nameof(provider), provider);

            if (!_providers.Contains(provider))
            {
                provider.Scope = Scope;
                _providers.Add(provider);
            }

            if (callApplyWorkspaceForCurrentWorkspace && Workspace is not null)
            {
                await provider.ApplyWorkspaceAsync(Workspace);
            }
        }

        public Task<bool> RemoveProviderAsync(IWorkspaceProvider provider) => Task.FromResult(_providers.Remove(provider));

        public async Task GetInformationFromProvidersAsync(IWorkspace workspace)
        {
            Argument.IsNotNull(nameof(workspace), workspace);

            foreach (var provider in Providers)
            {
                await provider.ProvideInformationAsync(workspace);
            }
        }

        public async Task ApplyWorkspaceUsingProvidersAsync(IWorkspace workspace)
        {
            Argument.IsNotNull(nameof(workspace), workspace);

            foreach (var provider in Providers)
            {
                try
                {
                    await provider.ApplyWorkspaceAsync(workspace);
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "Failed to apply workspace '{0}' using provider '{1}'", workspace.Title, provider.GetType().Name);
                }
            }

            workspace.IsDirty = false;
        }

        public async Task StoreWorkspaceAsync(IWorkspace workspace = null)
        {
            workspace ??= Workspace;
            if (workspace is null || !workspace.CanEdit)
            {
                return;
            }

            await GetInformationFromProvidersAsync(workspace);
            workspace.IsDirty = false;
        }

        public async Task SaveAsync()
        {
            await GetStorageService().SaveWorkspacesAsync(BaseDirectory, Workspaces);
            WorkspaceSaved?.Invoke(this, EventArgs.Empty);
        }

        public async Task StoreAndSaveAsync()
        {
            await StoreWorkspaceAsync();
            await SaveAsync();
        }

        public Task<bool> CheckIsDirtyAsync() => IsWorkspaceDirtyAsync(Workspace);

        public async Task<bool> IsWorkspaceDirtyAsync(IWorkspace workspace)
        {
            if (workspace is null)
            {
                return false;
            }

            foreach (var provider in Providers)
            {
                if (await provider.CheckIsDirtyAsync(workspace))
                {
                    return true;
                }
            }

            return false;
        }

        public async Task UpdateIsDirtyFlagAsync(IWorkspace workspace)
        {
            if (workspace is not null)
            {
                workspace.IsDirty = await IsWorkspaceDirtyAsync(workspace);
            }
        }

        private IWorkspacesStorageService GetStorageService()
        {
            if (Scope is not null && _serviceLocator.IsTypeRegistered(typeof(IWorkspacesStorageService), Scope))
            {
                return (IWorkspacesStorageService)_serviceLocator.ResolveType(typeof(IWorkspacesStorageService), Scope);
            }

            return _defaultStorageService;
        }
    }
}
