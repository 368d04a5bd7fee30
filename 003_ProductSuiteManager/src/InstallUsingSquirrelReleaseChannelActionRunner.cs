/*
 * Installs a release channel by running each downloaded installer in turn with "--silent" and no
 * elevation verb. A fixed 20-second wait follows before success is logged. Local files come from
 * the download cache, so DownloadAsync must run first.
 */
using System;
using System.Threading.Tasks;
using Catel;
using Catel.Logging;
using Catel.Services;

namespace ProductSuiteManager
{
    using ProductSuiteManager.Services;

    public class InstallUsingSquirrelReleaseChannelActionRunner : ActionRunnerBase<InstallUsingSquirrelReleaseChannelAction>
    {
        #region Constants
        private static readonly ILog Log = LogManager.GetLogger(typeof(InstallUsingSquirrelReleaseChannelActionRunner));
        #endregion

        #region Constructors
        public InstallUsingSquirrelReleaseChannelActionRunner(IDownloadService downloadService, IProcessService processService)
            : base(downloadService, processService)
        {
        }
        #endregion

        #region Methods
        protected override async Task ExecuteActionAsync(InstallUsingSquirrelReleaseChannelAction productAction, bool isDryRun)
        {
            Log.Info($"Installing '{productAction.ReleaseChannel}'");

            foreach (var download in productAction.GetDownloads())
            {
                // Null if this URL was not downloaded by this runner instance.
                var fileName = GetLocalCacheFile(download.Url);

                var exitCode = await RunProcessAsync(new ProcessContext
                {
                    FileName = fileName,
                    Arguments = "--silent"
                }, isDryRun);
                if (exitCode != 0)
                {
                    Log.Error($"Failed to install '{productAction.ReleaseChannel}'");
                    // A non-zero exit code ends the method quietly: remaining installers and the
                    // 20-second wait are skipped, and no exception reaches the caller.
                    return;
                }
            }

            // Reached only when every installer returned 0, including dry runs, where each run is
            // faked as 0.
            await Task.Delay(TimeSpan.FromSeconds(20));

            Log.Info($"Installed '{productAction.ReleaseChannel}'");
        }
        #endregion
    }
}
