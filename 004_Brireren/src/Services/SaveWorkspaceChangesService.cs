/*
 * Decides whether an action that would discard the current workspace layout may go ahead, and lets
 * the user save the changes first. HandleWorkspaceChangesAsync is the entry point; it asks only
 * when the tracking setting is on and the workspace manager reports unsaved changes. The setting
 * is read from roaming configuration at construction and re-read whenever that key or an unnamed
 * key changes. If the user answers Yes for the default workspace, a creation dialog runs on the
 * dispatcher and the manager then stores and saves. If the user answers Yes for any other
 * workspace, the manager stores and saves it directly.
 */
namespace Brireren.Services
{
    using System;
    using System.Threading.Tasks;
    using Catel;
    using Catel.Configuration;
    using Catel.Services;
    using Orc.WorkspaceManagement;
    using Orc.WorkspaceManagement.ViewModels;

    public class SaveWorkspaceChangesService : ISaveWorkspaceChangesService
    {
        #region Fields
        private readonly IConfigurationService _configurationService;
        private readonly IDispatcherService _dispatcherService;
        private readonly IMessageService _messageService;
        private readonly IPleaseWaitService _pleaseWaitService;
        private readonly IUIVisualizerService _uiVisualizerService;
        /// <summary>
        /// Cached copy of the roaming setting; when false, HandleWorkspaceChangesAsync returns true
        /// without checking anything.
        /// </summary>
        private bool _trackWorkspaceChanges;
        #endregion

        #region Constructors
        public SaveWorkspaceChangesService(IMessageService messageService, IPleaseWaitService pleaseWaitService, IDispatcherService dispatcherService,
            IUIVisualizerService uiVisualizerService, IConfigurationService configurationService)
        {
            Argument.IsNotNull(() => messageService);
            Argument.IsNotNull(() => pleaseWaitService);
            Argument.IsNotNull(() => dispatcherService);
            Argument.IsNotNull(() => uiVisualizerService);
            Argument.IsNotNull(() => configurationService);

            _messageService = messageService;
            _pleaseWaitService = pleaseWaitService;
            _dispatcherService = dispatcherService;
            _uiVisualizerService = uiVisualizerService;
            _configurationService = configurationService;

            _configurationService.ConfigurationChanged += OnConfigurationChanged;

            // Initial read, so the flag is valid before any configuration event arrives; the
            // default is true when the key is absent.
            UpdateFromSettings();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns false only when the user picks Cancel; no tracking, no changes, No, or a
        /// completed save all return true so the caller proceeds.
        /// </summary>
        public async Task<bool> HandleWorkspaceChangesAsync(IWorkspaceManager workspaceManager, string promptCaption)
        {
            if (!_trackWorkspaceChanges)
            {
                return true;
            }

            if (!await workspaceManager.CheckIsDirtyAsync())
            {
                return true;
            }

            var workspace = workspaceManager.Workspace;
            // Even after CheckIsDirtyAsync reports changes, the prompt appears only if the
            // workspace itself is dirty or auto-refresh is on; a null workspace lets the caller
            // proceed.
            if (workspace is null || !(workspace.IsDirty || workspaceManager.AutoRefreshEnabled))
            {
                return true;
            }

            var isDefaultWorkspace = workspace.IsDefault();
            var message = isDefaultWorkspace
                ? "Detected unsaved changes in default workspace,\nwould you like to create new workspace?"
                : "Detected unsaved changes in workspace '" + workspace.Title + "', \nwould you like to save it?";

            var messageResult = await _messageService.ShowAsync(message, promptCaption, MessageButton.YesNoCancel, MessageImage.None);
            switch (messageResult)
            {
                case MessageResult.Cancel:
                    return false;

                case MessageResult.No:
                    return true;

                // Reached for any answer other than Cancel or No, in practice Yes.
                default:
                    if (isDefaultWorkspace)
                    {
                        await ThreadSafeCreateWorkspaceAsync(workspaceManager);
                    }
                    else
                    {
                        await workspaceManager.StoreAndSaveAsync();
                    }

                    return true;
            }
        }

        private void OnConfigurationChanged(object sender, ConfigurationChangedEventArgs e)
        {
            // A null or empty key is treated as "anything may have changed" and triggers a
            // re-read; any other key is ignored.
            if (!string.Equals(e.Key, "General.TrackWorkspaceChanges") && !string.IsNullOrEmpty(e.Key))
            {
                return;
            }

            UpdateFromSettings();
        }

        private void UpdateFromSettings()
        {
            _trackWorkspaceChanges = _configurationService.GetRoamingValue<bool>("General.TrackWorkspaceChanges", true);
        }

        private Task ThreadSafeCreateWorkspaceAsync(IWorkspaceManager workspaceManager)
        {
            // An async lambda passed to Invoke runs as a fire-and-forget delegate, so the
            // completion source carries its real outcome back to the caller.
            var tcs = new TaskCompletionSource<object?>();
            _dispatcherService.Invoke(async () =>
            {
                try
                {
                    await CreateWorkspaceAsync(workspaceManager);
                    // Runs whenever CreateWorkspaceAsync returns, whether or not the user
                    // confirmed the dialog.
                    await workspaceManager.StoreAndSaveAsync();
                    tcs.TrySetResult(null);
                }
                catch (TaskCanceledException ex)
                {
                    // Keeps the cancellation token so the caller sees a cancelled task rather than
                    // a faulted one.
                    tcs.TrySetCanceled(ex.CancellationToken);
                }
                catch (Exception ex)
                {
                    tcs.TrySetException(ex);
                }
            }, true);

            return tcs.Task;
        }

        private async Task CreateWorkspaceAsync(IWorkspaceManager workspaceManager)
        {
            // The busy indicator is hidden while the dialog is open and restored when the scope is
            // disposed.
            using (_pleaseWaitService.HideTemporarily())
            {
                var successful = false;
                // The new workspace takes the manager's current scope so it belongs with the
                // others in that scope.
                var newWorkspace = new Workspace() { Scope = workspaceManager.Scope };
                // A null dialog result, which means the dialog closed without a choice, counts as
                // not confirmed.
                successful = await _uiVisualizerService.ShowDialogAsync<WorkspaceViewModel>(newWorkspace) ?? false;

                if (successful)
                {
                    await workspaceManager.AddAsync(newWorkspace, makeActive: true);

                    // Each provider writes its current state into the new workspace before the
                    // manager saves.
                    foreach (var provider in workspaceManager.Providers)
                    {
                        await provider.ProvideInformationAsync(newWorkspace);
                    }

                    await workspaceManager.SaveAsync();
                }
            }
        }
        #endregion
    }
}
