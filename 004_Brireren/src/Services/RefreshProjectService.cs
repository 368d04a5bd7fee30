/*
 * Tracks projects whose data changed on disk and refreshes them through the project manager,
 * either directly or after a dialog. RefreshAsync is the entry point: when enabled it records the
 * project and, depending on IsPromptEnabled, either reloads it at once or queues it and shows a
 * dialog for each queued project. Dialog buttons reload or drop one or all queued projects and
 * then close the dialog through the dispatcher. One async lock covers the queue hand-off and
 * single-project reloads, and each reload or ignore runs inside a please-wait scope.
 */
namespace Brireren.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Catel;
    using Catel.Logging;
    using Catel.MVVM;
    using Catel.Services;
    using Catel.Threading;
    using Catel.Windows;
    using Brireren.ViewModels;
    using Orc.ProjectManagement;

#pragma warning disable CS4014

    internal class RefreshProjectService : IRefreshProjectService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(RefreshProjectService));

        private readonly IDispatcherService _dispatcherService;
        private readonly IPleaseWaitService _pleaseWaitService;
        private readonly IViewModelFactory _viewModelFactory;
        private readonly IProjectManager _projectManager;
        private readonly IUIVisualizerService _uiVisualizerService;
        /// <summary>
        /// Projects awaiting a user decision; RequestForRefreshAsync fills it and the reload and
        /// ignore actions empty it.
        /// </summary>
        private readonly ISet<IProject> _modifiedProjects = new HashSet<IProject>();
        /// <summary>
        /// Every project accepted by RefreshAsync; it is guarded by locking the set itself rather
        /// than by the async lock.
        /// </summary>
        private readonly HashSet<IProject> _pendingProjects = new HashSet<IProject>();

        /// <summary>
        /// Held while queued projects are moved into the prompt list and while a single project
        /// reloads.
        /// </summary>
        private readonly AsyncLock _asyncLock = new AsyncLock();

        public RefreshProjectService(IProjectManager projectManager, IUIVisualizerService uiVisualizerService,
                                     IDispatcherService dispatcherService, IPleaseWaitService pleaseWaitService, IViewModelFactory viewModelFactory)
        {
            Argument.IsNotNull(() => projectManager);
            Argument.IsNotNull(() => uiVisualizerService);
            Argument.IsNotNull(() => dispatcherService);
            Argument.IsNotNull(() => pleaseWaitService);
            Argument.IsNotNull(() => viewModelFactory);

            _projectManager = projectManager;
            _uiVisualizerService = uiVisualizerService;
            _dispatcherService = dispatcherService;
            _pleaseWaitService = pleaseWaitService;
            _viewModelFactory = viewModelFactory;
        }

        /// <summary>
        /// When false, RefreshAsync returns a completed task and records nothing.
        /// </summary>
        public bool IsEnabled { get; set; }
        /// <summary>
        /// Chooses between showing a dialog and reloading without asking.
        /// </summary>
        public bool IsPromptEnabled { get; set; }

        public async Task RequestForRefreshAsync(IProject project)
        {
            Argument.IsNotNull(() => project);

            var projectsToPrompt = new List<IProject>();

            // The lock is released before any dialog opens, so a Reload button can take it again
            // in ReloadAsync.
            using (await _asyncLock.LockAsync())
            {
                // Add returns false when the project is already queued, so a repeated change opens
                // no second dialog; a new project brings the whole queue, including earlier
                // entries, into this call's prompts. Entries leave the queue when they are
                // reloaded or ignored, so Reload All and Ignore All see them.
                if (_modifiedProjects.Add(project))
                {
                    projectsToPrompt.AddRange(_modifiedProjects);
                }
            }

            // Dialogs are shown one after another; a failure is logged and the remaining projects
            // are still prompted.
            foreach (var projectToPrompt in projectsToPrompt)
            {
                // A project that an earlier dialog's Reload All or Ignore All handled is skipped.
                if (!_modifiedProjects.Contains(projectToPrompt))
                {
                    continue;
                }

                try
                {
                    await MakeRequestAsync(projectToPrompt).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    Log.Error(ex, $"Failed to request project refresh for project '{projectToPrompt}'");
                }
            }
        }

        public Task RefreshSilentlyAsync(IProject project)
            => ReloadAsync(project);

        public Task RefreshAsync(IProject project)
        {
            // A null project is skipped here, while the other public paths reject null through
            // Argument.IsNotNull.
            if (!IsEnabled || project is null)
            {
                return TaskHelper.Completed;
            }

            Log.Debug($"Project '{project.Title}' has been updated, pending for refresh");

            lock (_pendingProjects)
            {
                _pendingProjects.Add(project);
            }

            return RefreshProjectsAsync(project);
        }

        private async Task RefreshProjectsAsync(IProject project)
        {
            if (IsPromptEnabled)
            {
                await RequestForRefreshAsync(project);
            }
            else
            {
                await RefreshSilentlyAsync(project);
            }
        }

        private async Task MakeRequestAsync(IProject project)
        {
            // Counts every project open in the project manager, not the queued ones; with two or
            // more open, Reload All and Ignore All are added.
            var hasSeveralOpenProjects = _projectManager.Projects.Count() > 1;
            var projectTitle   = project.Title;
            var message        = $"Data for '{projectTitle}' has been modified outside the environment.\n\nPress Reload to load the latest data now.\n\nPress Ignore to ignore the external changes. The changes will be used next time you open {projectTitle}.";
            var viewModel      = _viewModelFactory.CreateViewModel<ProjectModifiedViewModel>(null);

            viewModel.SetTitle("File Modification Detected");
            viewModel.SetMessage(message);
            viewModel.DataWindowButtons.Add(DataWindowButton.FromAsync("Reload", async () =>
            {
                await ReloadAsync(project);
                // The dialog closes only after the reload has finished.
                await _dispatcherService.InvokeAsync(async () => await viewModel.CloseViewModelAsync()).Unwrap();
            }));

            if (hasSeveralOpenProjects)
            {
                viewModel.DataWindowButtons.Add(DataWindowButton.FromAsync("Reload All", async () =>
                {
                    await ReloadAllAsync();
                    await _dispatcherService.InvokeAsync(async () => await viewModel.CloseViewModelAsync()).Unwrap();
                }));
            }

            viewModel.DataWindowButtons.Add(DataWindowButton.FromAsync("Ignore", () =>
            {
                Ignore(project);
                return _dispatcherService.InvokeAsync(async () => await viewModel.CloseViewModelAsync()).Unwrap();
            }));

            if (hasSeveralOpenProjects)
            {
                viewModel.DataWindowButtons.Add(DataWindowButton.FromAsync("Ignore All", () =>
                {
                    IgnoreAll();
                    return _dispatcherService.InvokeAsync(async () => await viewModel.CloseViewModelAsync()).Unwrap();
                }));
            }

            // Completes when the dialog closes, so RequestForRefreshAsync handles one project at a
            // time.
            await _uiVisualizerService.ShowDialogAsync(viewModel);
        }

        private void IgnoreAll()
        {
            using (_pleaseWaitService.PushInScope(""))
            {
                // Drops every queued project without reloading any of them.
                _modifiedProjects.Clear();
            }
        }

        private void Ignore(IProject project)
        {
            Argument.IsNotNull(() => project);

            using (_pleaseWaitService.PushInScope(""))
            {
                _modifiedProjects.Remove(project);
            }
        }

        private async Task ReloadAllAsync()
        {
            using (_pleaseWaitService.PushInScope(""))
            {
                // Iterates a snapshot so that projects can be removed from the set inside the
                // loop.
                var projects = _modifiedProjects.ToArray();
                var count    = projects.Length;

                for (var i = 0; i < projects.Length; i++)
                {
                    var project = projects[i];
                    await _projectManager.RefreshAsync(project).ConfigureAwait(false);

                    var index = i;

                    _modifiedProjects.Remove(project);
                    // Progress is an integer percentage: with three projects it reports 33, 66,
                    // then 100.
                    _pleaseWaitService.UpdateStatus((index + 1) * 100 / count, 100, "");
                }
            }
        }

        private async Task ReloadAsync(IProject project)
        {
            Argument.IsNotNull(() => project);

            // Unlike ReloadAllAsync, this path takes the async lock, so it waits for any queue
            // hand-off in progress.
            using (_pleaseWaitService.PushInScope(""))
            using (await _asyncLock.LockAsync())
            {
                await _projectManager.RefreshAsync(project).ConfigureAwait(false);
                // Removal happens only after the refresh completes; if RefreshAsync throws, the
                // project stays queued.
                _modifiedProjects.Remove(project);
            }
        }
    }
}
