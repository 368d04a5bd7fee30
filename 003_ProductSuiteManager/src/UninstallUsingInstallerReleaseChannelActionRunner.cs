/*
 * Uninstalls a release channel by finding an uninstaller in the channel's directory and running it
 * elevated with "/verysilent". Nothing is downloaded for this; the directory comes from the
 * release channel. A missing uninstaller or a non-zero exit code is logged as an error and the
 * method returns normally, without throwing.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Catel;
using Catel.Logging;
using Catel.Services;
using Orc.FileSystem;

namespace ProductSuiteManager
{
    using System;
    using ProductSuiteManager.Services;

    public class UninstallUsingInstallerReleaseChannelActionRunner : ActionRunnerBase<UninstallUsingInstallerReleaseChannelAction>
    {
        #region Constants
        private static readonly ILog Log = LogManager.GetLogger(typeof(UninstallUsingInstallerReleaseChannelActionRunner));
        #endregion

        #region Fields
        /// <summary>
        /// Used only to list candidate uninstaller files.
        /// </summary>
        private readonly IDirectoryService _directoryService;
        #endregion

        #region Constructors
        public UninstallUsingInstallerReleaseChannelActionRunner(IDownloadService downloadService, IProcessService processService, IDirectoryService directoryService)
            : base(downloadService, processService)
        {
            Argument.IsNotNull(() => directoryService);

            _directoryService = directoryService;
        }
        #endregion

        #region Methods
        protected override async Task ExecuteActionAsync(UninstallUsingInstallerReleaseChannelAction productAction, bool isDryRun)
        {
            Log.Info($"Uninstalling '{productAction.ReleaseChannel}'");

            var workingDirectory = productAction.ReleaseChannel.Directory;
            // Looks only in the channel directory itself, not subfolders, for names matching
            // "unins*.exe".
            var uninstallerLocations = _directoryService.GetFiles(workingDirectory, "unins*.exe", SearchOption.TopDirectoryOnly);

            // When several match, the last one in the order the directory service returns is used;
            // an empty result gives null.
            var uninstallerLocation = uninstallerLocations.LastOrDefault();
            if (uninstallerLocation is null)
            {
                Log.Error($"Failed to uninstall '{productAction.ReleaseChannel}'");
                // Returns without throwing, so the caller treats the action as completed even
                // though nothing ran.
                return;
            }

            // The working directory is set to the channel directory; in a dry run no process
            // starts and the exit code is 0.
            var exitCode = await RunProcessAsync(new ProcessContext
            {
                FileName = uninstallerLocation,
                WorkingDirectory = workingDirectory,
                Arguments = "/verysilent",
                Verb = "runas"
            }, isDryRun);
            if (exitCode != 0)
            {
                Log.Error($"Failed to uninstall '{productAction.ReleaseChannel}'");
                return;
            }

            Log.Info($"Uninstalled '{productAction.ReleaseChannel}'");
        }
        #endregion
    }
}
