/*
 * Updates a release channel to the action's version by running each downloaded installer in turn,
 * elevated with "/verysilent". After all of them succeed, a 5-second wait comes before success is
 * logged. Local files come from the download cache filled by DownloadAsync.
 */
using System.Threading.Tasks;
using Catel;
using Catel.Logging;
using Catel.Services;

namespace ProductSuiteManager
{
    using System;
    using ProductSuiteManager.Services;

    public class UpdateUsingInstallerReleaseChannelActionRunner : ActionRunnerBase<UpdateUsingInstallerReleaseChannelAction>
    {
        #region Constants
        private static readonly ILog Log = LogManager.GetLogger(typeof(UpdateUsingInstallerReleaseChannelActionRunner));
        #endregion

        #region Constructors
        public UpdateUsingInstallerReleaseChannelActionRunner(IDownloadService downloadService, IProcessService processService)
            : base(downloadService, processService)
        {
        }
        #endregion

        #region Methods
        protected override async Task ExecuteActionAsync(UpdateUsingInstallerReleaseChannelAction productAction, bool isDryRun)
        {
            // The target version is logged in its humanized semantic-version form.
            Log.Info($"Updating '{productAction.ReleaseChannel}' to '{productAction.Version.ToHumanizedSemanticVersion()}' using Installer");

            foreach (var download in productAction.GetDownloads())
            {
                // Null if this URL was not downloaded by this runner instance.
                var fileName = GetLocalCacheFile(download.Url);

                // "runas" requests elevation; in a dry run no process starts and the exit code is
                // 0.
                var exitCode = await RunProcessAsync(new ProcessContext
                {
                    FileName = fileName,
                    Arguments = "/verysilent",
                    Verb = "runas"
                }, isDryRun);
                if (exitCode != 0)
                {
                    Log.Error($"Failed to install '{productAction.ReleaseChannel}'");
                    // The first non-zero exit code ends the update quietly, with an
                    // install-failure message; later installers and the wait are skipped.
                    return;
                }
            }

            // Reached only when every installer returned 0.
            await Task.Delay(TimeSpan.FromSeconds(5));

            Log.Info($"Updated '{productAction.ReleaseChannel}' to '{productAction.Version.ToHumanizedSemanticVersion()}' using Installer");
        }
        #endregion
    }
}
