/*
 * Checks for an update of this application at startup and installs it, then restarts into it. It
 * returns early without checking when the command line asks to skip updates or the update service
 * is unavailable or disabled. Otherwise it clears the cached release info and subscribes to the
 * service's installing, installed and progress events before checking. Every path that ends
 * without an installation finishes the CheckForUpdates application state. A finished installation
 * instead leads to a restart after three seconds. Status, Progress and IsUpdateProgressVisible are
 * written by the handlers, and CloseAsync removes the subscriptions.
 */
namespace ProductSuiteManager.ViewModels
{
    using System;
    using System.Threading.Tasks;
    using Catel;
    using Catel.Data;
    using Catel.Logging;
    using Catel.MVVM;
    using CommandLine;
    using Brireren.Services;
    using Orc.Squirrel;
    using Orchestra.Services;
    using Services;

    /// <summary>
    /// UpdatesView view model.
    /// </summary>
    public class UpdatesViewModel : ViewModelBase
    {
        #region Fields
        private static readonly ILog Log = LogManager.GetLogger(typeof(UpdatesViewModel));

        private readonly IUpdateService _updateService;
        private readonly IRestartApplicationService _restartApplicationService;
        private readonly IApplicationStateService _applicationStateService;
        private readonly IAboutInfoService _aboutInfoService;
        private readonly IDownloadService _downloadService;

        /// <summary>
        /// Only its SkipUpdates flag is read, and only once, at initialization.
        /// </summary>
        private readonly ProductSuiteManagerCommandLineContext _commandLineContext;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="UpdatesViewModel" /> class.
        /// </summary>
        public UpdatesViewModel(IUpdateService updateService, IRestartApplicationService restartApplicationService,
            IApplicationStateService applicationStateService, IAboutInfoService aboutInfoService, IDownloadService downloadService,
            ProductSuiteManagerCommandLineContext commandLineContext)
        {
            Argument.IsNotNull(() => updateService);
            Argument.IsNotNull(() => restartApplicationService);
            Argument.IsNotNull(() => applicationStateService);
            Argument.IsNotNull(() => aboutInfoService);
            Argument.IsNotNull(() => downloadService);
            Argument.IsNotNull(() => commandLineContext);

            _updateService = updateService;
            _restartApplicationService = restartApplicationService;
            _applicationStateService = applicationStateService;
            _aboutInfoService = aboutInfoService;
            _downloadService = downloadService;
            _commandLineContext = commandLineContext;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the status of the updates.
        /// </summary>
        /// <value>The status of the updates.</value>
        public string Status { get; private set { field = value; RaisePropertyChanged(nameof(Status)); } }

        /// <summary>
        /// Gets or sets the updates progress.
        /// </summary>
        /// <value>The updates progress.</value>
        public int Progress { get; private set { field = value; RaisePropertyChanged(nameof(Progress)); } }

        /// <summary>
        /// Gets or sets a value indicating whether the updates progress is visible.
        /// </summary>
        /// <value><c>true</c> if the updates progress is visible; otherwise, <c>false</c>.</value>
        public bool IsUpdateProgressVisible { get; private set { field = value; RaisePropertyChanged(nameof(IsUpdateProgressVisible)); } }
        #endregion

        #region Methods
        /// <summary>
        /// Called when the view model is initialized.
        /// </summary>
        /// <returns>
        /// The task representing the asynchronous operation.
        /// </returns>
        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            // Skipping returns before the cache is cleared and before any handler is subscribed,
            // so nothing is attached for CloseAsync to remove.
            if (_commandLineContext.SkipUpdates)
            {
                _applicationStateService.FinishState(ApplicationState.CheckForUpdates);
                return;
            }

            // The cache is cleared under the "releaseinfo" key only on paths that go on to the
            // availability checks; the skip path above leaves it untouched.
            await _downloadService.ClearCacheAsync("releaseinfo");

            // Checking is switched on before availability is tested. The read of the same flag
            // further down therefore returns early only if the service does not keep this value.
            _updateService.CheckForUpdates = true;

            if (!_updateService.IsUpdateSystemAvailable)
            {
                Log.Warning("Update system is not available, skipping checking for updates...");

                _applicationStateService.FinishState(ApplicationState.CheckForUpdates);

                return;
            }

            // Reads back the value assigned above; a false result finishes the state without
            // contacting any update source.
            if (!_updateService.CheckForUpdates)
            {
                Log.Warning("Update system is not enabled, skipping checking for updates...");

                _applicationStateService.FinishState(ApplicationState.CheckForUpdates);

                return;
            }

            var aboutInfo = _aboutInfoService.GetAboutInfo();

            // The name comes from the about info so the status names this application.
            Status = $"Checking for updates of {aboutInfo.Name}...";

            // Handlers are attached only on the path that really checks, and before the check
            // starts, so events raised during installation reach this view model.
            _updateService.UpdateInstalling += OnUpdateServiceUpdateInstalling;
            _updateService.UpdateInstalled += OnUpdateServiceUpdateInstalled;
            _updateService.UpdateProgress += OnUpdateServiceUpdateProgress;

            await CheckForUpdatesAsync();
        }

        /// <summary>
        /// Called when the view model is about to be closed.
        /// </summary>
        /// <returns>
        /// The <see cref="T:System.Threading.Tasks.Task" /> representing the asynchronous operation.
        /// </returns>
        protected override async Task CloseAsync()
        {
            // This runs on every path, including the early returns where nothing was subscribed;
            // removing a handler that was never added leaves the event as it was.
            _updateService.UpdateInstalling -= OnUpdateServiceUpdateInstalling;
            _updateService.UpdateInstalled -= OnUpdateServiceUpdateInstalled;
            _updateService.UpdateProgress -= OnUpdateServiceUpdateProgress;

            await base.CloseAsync();
        }

        /// <summary>
        /// Switches the status to the version being installed and makes the progress bar visible;
        /// Progress is then driven by the progress event.
        /// </summary>
        private void OnUpdateServiceUpdateInstalling(object? sender, SquirrelEventArgs e)
        {
            Status = $"Installing update '{e.SquirrelResult.NewVersion}', this can take a while...";
            IsUpdateProgressVisible = true;
        }

        /// <summary>
        /// This path never finishes the CheckForUpdates state. It shows the installed version,
        /// waits three seconds to match the "in a few seconds" text, then asks the restart service
        /// to restart.
        /// </summary>
        private async void OnUpdateServiceUpdateInstalled(object? sender, SquirrelEventArgs e)
        {
            Status = $"Installed update '{e.SquirrelResult.NewVersion}', restarting app in a few seconds...";

            await Task.Delay(TimeSpan.FromSeconds(3));

            await _restartApplicationService.RestartAsync();
        }

        /// <summary>
        /// The percentage is copied as reported, with no clamping or scaling.
        /// </summary>
        private void OnUpdateServiceUpdateProgress(object? sender, SquirrelProgressEventArgs e)
        {
            Progress = e.Percentage;
        }

        /// <summary>
        /// Any exception from the check or the installation is logged and the state is finished, so
        /// startup goes on with the current version. A successful installation leaves the state
        /// open for the installed handler.
        /// </summary>
        private async Task CheckForUpdatesAsync()
        {
            try
            {
                var squirrelResult = await _updateService.CheckForUpdatesAsync(new SquirrelContext());
                // When nothing is installed or available, the state is finished right away and no
                // install is attempted.
                if (!squirrelResult.IsUpdateInstalledOrAvailable)
                {
                    _applicationStateService.FinishState(ApplicationState.CheckForUpdates);

                    return;
                }

                Status = $"Starting update to '{squirrelResult.NewVersion}'";

                // A fresh context is passed here, not the one used for the check above.
                await _updateService.InstallAvailableUpdatesAsync(new SquirrelContext());
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Failed to check for updates, continuing...");

                _applicationStateService.FinishState(ApplicationState.CheckForUpdates);
            }
        }
        #endregion
    }
}
