/*
 * Updates a release channel to the action's version by running each downloaded package executable
 * in turn with "--silent" and no elevation verb. If all exit with 0, a 5-second wait precedes the
 * success log. Files are resolved through the download cache, so DownloadAsync must run on the
 * same instance first.
 */
using System.Threading.Tasks;
using Catel;
using Catel.Logging;
using Catel.Services;

namespace ProductSuiteManager
{
    using System;
    using ProductSuiteManager.Services;

    public class UpdateUsingSquirrelReleaseChannelActionRunner : ActionRunnerBase<UpdateUsingSquirrelReleaseChannelAction>
    {
        #region Constants
        private static readonly ILog Log = LogManager.GetLogger(typeof(UpdateUsingSquirrelReleaseChannelActionRunner));
        #endregion

        #region Fields
        private readonly IApplyUpdateService _applyUpdateService;
        #endregion

        #region Constructors
        public UpdateUsingSquirrelReleaseChannelActionRunner(IDownloadService downloadService, IProcessService processService, IApplyUpdateService applyUpdateService)
            : base(downloadService, processService)
        {
            // Argument.IsNotNull throws when the service is null, so construction fails before any
            // action runs.
            Argument.IsNotNull(() => applyUpdateService);

            _applyUpdateService = applyUpdateService;
        }
        #endregion

        #region Methods
        protected override async Task ExecuteActionAsync(UpdateUsingSquirrelReleaseChannelAction productAction, bool isDryRun)
        {
            Log.Info($"Updating '{productAction.ReleaseChannel}' to '{productAction.Version.ToHumanizedSemanticVersion()}' using Squirrel");

            foreach (var download in productAction.GetDownloads())
            {
                // Null if this URL was not downloaded by this runner instance.
                var fileName = GetLocalCacheFile(download.Url);

                // In a dry run the process service is not called and the exit code is 0 after one
                // second.
                var exitCode = await RunProcessAsync(new ProcessContext
                {
                    FileName = fileName,
                    Arguments = "--silent",
                }, isDryRun);
                if (exitCode != 0)
                {
                    Log.Error($"Failed to install '{productAction.ReleaseChannel}'");
                    // Any non-zero exit code stops the loop without an exception; the remaining
                    // downloads and the wait are skipped.
                    return;
                }
            }

            // Runs only when every executable exited with 0.
            await Task.Delay(TimeSpan.FromSeconds(5));

            Log.Info($"Updated '{productAction.ReleaseChannel}' to '{productAction.Version.ToHumanizedSemanticVersion()}' using Squirrel");
        }
        #endregion
    }
}
