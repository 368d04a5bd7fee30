/*
 * Keeps open projects in step with changes made to their files on disk. Watching starts when a
 * loaded project's location exists. It stops while the project is being saved or closed, so the
 * application's own writes are not reported, and resumes when saving ends or closing is canceled.
 * Refresh requests from the file watcher and from the project manager both go through
 * QueueProjectRefresh. It collects projects by location and restarts a 100 ms DispatcherTimer. On
 * each tick the queue is drained and every project is refreshed in turn through
 * IRefreshProjectService. The queue and the timer are only touched under _lock.
 */
namespace Brireren.ProjectManagement
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Threading;

    using Catel;
    using Catel.Data;
    using Catel.Logging;
    using Catel.Threading;

    using Brireren.Services;

    using Orc.FileSystem;
    using Orc.ProjectManagement;

    public class RefreshProjectWorkflowItem : ProjectManagerWorkflowItemBase
    {
        #region Constructors
        public RefreshProjectWorkflowItem(IProjectManager projectManager, IRefreshProjectService refreshProjectService, IIOSynchronizationService ioSynchronizationService, IDirectoryService directoryService, IFileService fileService)
        {
            _lock = new object();
            // Keys ignore case, so locations that differ only in letter case count as a single
            // queued project.
            _queuedProjects = new Dictionary<string, IProject>(StringComparer.OrdinalIgnoreCase);

            Argument.IsNotNull(() => projectManager);
            Argument.IsNotNull(() => refreshProjectService);
            Argument.IsNotNull(() => ioSynchronizationService);
            Argument.IsNotNull(() => directoryService);
            Argument.IsNotNull(() => fileService);

            _projectManager = projectManager;
            _refreshProjectService = refreshProjectService;
            _ioSynchronizationService = ioSynchronizationService;
            _directoryService = directoryService;
            _fileService = fileService;

            _ioSynchronizationService.RefreshRequired += OnProjectRefreshRequired;
            _projectManager.ProjectRefreshRequiredAsync += OnRefreshRequiredAsync;

            // A DispatcherTimer is bound to the dispatcher of the thread that creates it, so ticks
            // run on the thread that constructed this object.
            _dispatcherTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(100) };
            _dispatcherTimer.Tick += OnDispatcherTimerTick;
        }
        #endregion

        #region Fields
        /// <summary>
        /// Monitor locks are reentrant, so StartTimer and StopTimer can take _lock again when
        /// called from inside QueueProjectRefresh or the tick.
        /// </summary>
        private readonly object _lock;
        private readonly Dictionary<string, IProject> _queuedProjects;
        private static readonly ILog Log = LogManager.GetLogger(typeof(RefreshProjectWorkflowItem));
        private readonly DispatcherTimer _dispatcherTimer;
        private readonly IIOSynchronizationService _ioSynchronizationService;
        private readonly IDirectoryService _directoryService;
        private readonly IFileService _fileService;
        private readonly IProjectManager _projectManager;
        protected readonly IRefreshProjectService _refreshProjectService;
        #endregion

        #region Methods
        public override async Task LoadedAsync(IProject project)
        {
            await base.LoadedAsync(project);

            var location = project.Location;
            // Watching is skipped when the location is neither an existing directory nor an
            // existing file.
            if (_directoryService.Exists(location) || _fileService.Exists(location))
            {
                await _ioSynchronizationService.StartWatchingForChangesAsync(project.Location);
            }
        }

        public override async Task<bool> ClosingAsync(IProject project)
        {
            var result = await base.ClosingAsync(project);
            // When a base step vetoes closing, the project stays open and its watcher keeps
            // running.
            if (!result)
            {
                return false;
            }

            await _ioSynchronizationService.StopWatchingForChangesAsync(project.Location);
            return true;
        }

        public override async Task ClosingCanceledAsync(IProject project)
        {
            await base.ClosingCanceledAsync(project);

            await _ioSynchronizationService.StartWatchingForChangesAsync(project.Location);
        }

        public override async Task<bool> SavingAsync(IProject project)
        {
            var result = await base.SavingAsync(project);
            if (!result)
            {
                return false;
            }

            // Stopped before the write, so files changed by saving do not queue a refresh.
            // SavedAsync, SavingFailedAsync and SavingCanceledAsync start watching again.
            await _ioSynchronizationService.StopWatchingForChangesAsync(project.Location);
            return true;
        }

        public override async Task SavingFailedAsync(IProject project, Exception exception, IValidationContext validationContext)
        {
            await base.SavingFailedAsync(project, exception, validationContext);

            await _ioSynchronizationService.StartWatchingForChangesAsync(project.Location);
        }

        public override async Task SavingCanceledAsync(IProject project)
        {
            await base.SavingCanceledAsync(project);

            await _ioSynchronizationService.StartWatchingForChangesAsync(project.Location);
        }

        public override async Task SavedAsync(IProject project)
        {
            await base.SavedAsync(project);

            await _ioSynchronizationService.StartWatchingForChangesAsync(project.Location);
        }

        private Task OnRefreshRequiredAsync(object sender, ProjectEventArgs e)
        {
            return OnRefreshRequiredAsync(e.Project);
        }

        private void OnProjectRefreshRequired(object sender, PathEventArgs e)
        {
            var projectLocation = e.Path;
            // Locations are compared ignoring case. A path with no matching open project gives
            // null, which OnRefreshRequired ignores.
            var project = _projectManager.Projects.FirstOrDefault(x => string.Equals(x.Location, projectLocation, StringComparison.InvariantCultureIgnoreCase));
            OnRefreshRequired(project);
        }

        internal virtual Task OnRefreshRequiredAsync(IProject project)
        {
            OnRefreshRequired(project);
            return TaskHelper.Completed;
        }

        protected virtual void OnRefreshRequired(IProject project)
        {
            if (project is null)
            {
                return;
            }

            Log.Debug($"Project '{project?.Location}' requires refresh via project manager");

            QueueProjectRefresh(project);
        }

        private void QueueProjectRefresh(IProject project)
        {
            lock (_lock)
            {
                // Stopping and then starting restarts the 100 ms interval, so a burst of requests
                // leads to one refresh 100 ms after the last request. For example, requests at 0,
                // 60 and 120 ms give a single tick at about 220 ms.
                StopTimer();

                var location = project.Location;
                // A repeated request for an already queued location keeps the project object that
                // was queued first.
                if (!_queuedProjects.ContainsKey(location))
                {
                    _queuedProjects.Add(location, project);
                }

                StartTimer();
            }
        }

        private void StartTimer()
        {
            lock (_lock)
            {
                _dispatcherTimer.Start();
            }
        }

        private void StopTimer()
        {
            lock (_lock)
            {
                _dispatcherTimer.Stop();
            }
        }

        private async void OnDispatcherTimerTick(object sender, EventArgs e)
        {
            var projectsToRefresh = new List<IProject>();
            // The queue is copied and cleared under the lock, and the refreshes run after the lock
            // is released. Requests that arrive during a refresh are therefore gathered for the
            // next tick.
            lock (_lock)
            {
                StopTimer();

                projectsToRefresh.AddRange(_queuedProjects.Values);
                _queuedProjects.Clear();
            }

            foreach (var project in projectsToRefresh)
            {
                Log.Debug($"Initiating refresh for project '{project?.Location}'");

                // Projects are refreshed one at a time, and each refresh is awaited before the
                // next one starts.
                await _refreshProjectService.RefreshAsync(project);
            }
        }
        #endregion
    }
}
