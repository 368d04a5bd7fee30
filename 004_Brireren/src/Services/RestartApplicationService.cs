/*
 * Restarts the application, at most once per running instance, from its installed copy in the same
 * deployment channel as the running executable. It matches an app detector by executable file
 * name, then finds the installed application and its installed channel, and returns false with a
 * warning if any step finds nothing. After that it confirms startup, releases the instance name
 * and the instance lock, and starts the installed executable with the current command line.
 * Finally it closes this instance, falling back to a forced release-and-close if the normal close
 * throws.
 */
namespace Brireren.Services
{
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading.Tasks;
    using Catel;
    using Catel.IoC;
    using Catel.Logging;
    using Orc.CommandLine;
    using Catel.Services;
    using Orchestra.Services;

    public class RestartApplicationService : IRestartApplicationService
    {
        #region Fields
        private static readonly ILog Log = LogManager.GetLogger(typeof(RestartApplicationService));

        private readonly IAppDetectorService _appDetectorService;
        private readonly IProcessService _processService;
        private readonly INavigationService _navigationService;
        private readonly ICloseApplicationService _closeApplicationService;
        private readonly IApplicationInstanceNameService _applicationInstanceNameService;
        private readonly IApplicationInstanceService _applicationInstanceService;
        private readonly ICommandLineService _commandLineService;
        private readonly IEnsureStartupService _ensureStartupService;

        /// <summary>
        /// Set before any lookup, so even an attempt that returns false early blocks every later
        /// attempt in this instance.
        /// </summary>
        private bool _hasRestarted;
        #endregion

        #region Constructors
        public RestartApplicationService(IAppDetectorService appDetectorService, IProcessService processService, 
            INavigationService navigationService, ICloseApplicationService closeApplicationService, 
            IApplicationInstanceNameService applicationInstanceNameService, IApplicationInstanceService applicationInstanceService,
            ICommandLineService commandLineService, IEnsureStartupService ensureStartupService)
        {
            Argument.IsNotNull(() => appDetectorService);
            Argument.IsNotNull(() => processService);
            Argument.IsNotNull(() => navigationService);
            Argument.IsNotNull(() => closeApplicationService);
            Argument.IsNotNull(() => applicationInstanceNameService);
            Argument.IsNotNull(() => applicationInstanceService);
            Argument.IsNotNull(() => commandLineService);
            Argument.IsNotNull(() => ensureStartupService);

            _appDetectorService = appDetectorService;
            _processService = processService;
            _navigationService = navigationService;
            _closeApplicationService = closeApplicationService;
            _applicationInstanceNameService = applicationInstanceNameService;
            _applicationInstanceService = applicationInstanceService;
            _commandLineService = commandLineService;
            _ensureStartupService = ensureStartupService;
        }
        #endregion

        #region Methods
        /// <summary>
        /// The result is false when no restart was attempted. Otherwise it is the result of the
        /// normal close, or true after the forced close.
        /// </summary>
        public async Task<bool> RestartAsync()
        {
            if (_hasRestarted)
            {
                Log.Warning("Instance has already restarted once, please restart manually");
                return false;
            }

            _hasRestarted = true;

            var entryAssembly = Assembly.GetEntryAssembly();
            var entryExecutable = entryAssembly.GetAssemblyLocation();
            var currentExecutableName = Path.GetFileName(entryExecutable);
            // The channel is derived from the running executable's path, so the restart lands in
            // the same installation channel and not in another installed one.
            var deploymentChannel = entryExecutable.DetermineDeploymentChannelForPath();

            Log.Info($"Trying to restart '{currentExecutableName}'");

            var availableAppDetectors = _appDetectorService.GetAvailableAppDetectors();
            // string.Equals compares ordinally and case-sensitively, so the detector's
            // ExecutableName must match the file name exactly, including the extension.
            var appDetector = availableAppDetectors.Where(x => string.Equals(x.ExecutableName, currentExecutableName)).FirstOrDefault();
            if (appDetector is null)
            {
                Log.Warning("No AppDetector found, cannot restart application");
                return false;
            }

            var application = appDetector.FindApplication();
            if (application is null || !application.IsInstalled)
            {
                Log.Warning("Application is not found on this machine, cannot restart application");
                return false;
            }

            // Only the first channel entry with the same deployment channel is used, and it must
            // itself be installed.
            var app = application.Channels.Where(channel => channel.DeploymentChannel == deploymentChannel).FirstOrDefault();
            if (app is null || !app.IsInstalled)
            {
                Log.Warning(
                    $"Application specific installation for '{currentExecutableName}' is not found on this machine, cannot restart application");
                return false;
            }

            // Ensure we won't roll back an already started app
            _ensureStartupService.ConfirmApplicationStartedSuccessfully();

            // The instance name and lock are released before StartProcess, so they are no longer
            // held by this instance when the new process starts.
            await _applicationInstanceNameService.DisableAsync();
            _applicationInstanceService.Unlock();

            // Tricky part, we are new instance by the time the first one closed
            Log.Debug("Starting latest version of application with the same parameters");

            // The new process receives the same command line that this instance was given.
            var commandLine = _commandLineService.GetCommandLine();
            _processService.StartProcess(app.Path, commandLine);

            Log.Debug("Shutting down this application instance");
            try
            {
                // A normal close returns its own result directly; the forced path below runs only
                // when CloseApplication throws.
                return _navigationService.CloseApplication();
            }
            catch (System.Exception ex)
            {
                Log.Warning(ex, "Failed to shut down nicely, doing it the hard way (kill process)");
            }

            // After a failed normal close, this fallback always reports success, because the new
            // process has already been started.
            await _closeApplicationService.ReleaseAndCloseAsync();
            return true;
        }
        #endregion
    }
}
