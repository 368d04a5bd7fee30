/*
 * Uninstalls a release channel by running "update.exe --uninstall". The executable is taken from
 * the channel directory, or from its parent when it is not found there. A fixed 20-second wait
 * follows the run whether or not it succeeded, and then the exit code decides which message is
 * logged. Failure is only logged, never thrown.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Catel;
using Catel.Logging;
using Catel.Services;
using Orc.FileSystem;

namespace ProductSuiteManager
{
    using ProductSuiteManager.Services;

    public class UninstallUsingSquirrelReleaseChannelActionRunner : ActionRunnerBase<UninstallUsingSquirrelReleaseChannelAction>
    {
        #region Constants
        private static readonly ILog Log = LogManager.GetLogger(typeof(UninstallUsingSquirrelReleaseChannelActionRunner));
        #endregion

        #region Fields
        /// <summary>
        /// Used only to check whether update.exe sits directly in the channel directory.
        /// </summary>
        private readonly IFileService _fileService;
        #endregion

        #region Constructors
        public UninstallUsingSquirrelReleaseChannelActionRunner(IDownloadService downloadService, IProcessService processService, IFileService fileService)
            : base(downloadService, processService)
        {
            Argument.IsNotNull(() => fileService);

            _fileService = fileService;
        }
        #endregion

        #region Methods
        protected override async Task ExecuteActionAsync(UninstallUsingSquirrelReleaseChannelAction productAction, bool isDryRun)
        {
            Log.Info($"Uninstalling '{productAction.ReleaseChannel}'");

            var workingDirectory = productAction.ReleaseChannel.Directory;

            var potentialUpdateLocation = Path.Combine(workingDirectory, "update.exe");
            if (!_fileService.Exists(potentialUpdateLocation))
            {
                // Falls back to the parent directory via "..", e.g. "Product\app-1.0" becomes
                // "Product\app-1.0\.."; that location is not checked before the process starts.
                workingDirectory = Path.Combine(productAction.ReleaseChannel.Directory, "..");
            }
            
            var exitCode = await RunProcessAsync(new ProcessContext
            {
                FileName = Path.Combine(workingDirectory, "update.exe"),
                WorkingDirectory = workingDirectory,
                Arguments = "--uninstall"
            }, isDryRun);

            // The wait happens before the exit-code check, so it also applies to failed runs and
            // dry runs.
            await Task.Delay(TimeSpan.FromSeconds(20));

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
