/*
 * Installs a release channel by running each downloaded installer in turn, elevated and with
 * "/verysilent". It relies on DownloadAsync having cached the local file for every download URL.
 */
using System.Threading.Tasks;
using Catel;
using Catel.Logging;
using Catel.Services;

namespace ProductSuiteManager
{
    using System;
    using ProductSuiteManager.Services;

    public class InstallUsingInstallerReleaseChannelActionRunner : ActionRunnerBase<InstallUsingInstallerReleaseChannelAction>
    {
        #region Constants
        private static readonly ILog Log = LogManager.GetLogger(typeof(InstallUsingInstallerReleaseChannelActionRunner));
        #endregion

        #region Constructors
        public InstallUsingInstallerReleaseChannelActionRunner(IDownloadService downloadService, IProcessService processService)
            : base(downloadService, processService)
        {
        }
        #endregion

        #region Methods
        protected override async Task ExecuteActionAsync(InstallUsingInstallerReleaseChannelAction productAction, bool isDryRun)
        {
            Log.Info($"Installing '{productAction.ReleaseChannel}'");

            foreach (var download in productAction.GetDownloads())
            {
                // Null if this URL was not downloaded by this runner instance.
                var fileName = GetLocalCacheFile(download.Url);

                // The "runas" verb asks for elevation; in a dry run no process starts and the exit
                // code is 0.
                var exitCode = await RunProcessAsync(new ProcessContext
                {
                    FileName = fileName,
                    Arguments = "/verysilent",
                    Verb = "runas"
                }, isDryRun);
                if (exitCode != 0)
                {
                    Log.Error($"Failed to install '{productAction.ReleaseChannel}'");
                    // The first non-zero exit code stops the loop: later installers do not run, no
                    // exception is raised, and the awaiting caller sees normal completion.
                    return;
                }
            }

            Log.Info($"Installed '{productAction.ReleaseChannel}'");
        }
        #endregion
    }
}
