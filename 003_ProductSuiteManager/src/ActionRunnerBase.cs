/*
 * Base class for runners that first download the files an action lists and then execute the
 * action. DownloadAsync and ExecuteAsync cast the action to TProductAction, log, and hand off to
 * the virtual DownloadFilesAsync and ExecuteActionAsync; any failure is logged and rethrown. Each
 * file that downloads successfully is remembered per URL in an instance cache. Subclasses read
 * that cache through GetLocalCacheFile while executing, so DownloadAsync must have run on the same
 * runner first, or lookups return null. RunProcessAsync turns the callback-based process service
 * into a task that yields the exit code, or fakes a zero exit in dry-run mode.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using Catel.Logging;
using Catel.Services;
using ProductSuiteManager.Services;

namespace ProductSuiteManager
{
    using Catel;

    public abstract class ActionRunnerBase<TProductAction> : IReleaseChannelActionRunner
        where TProductAction : IReleaseChannelAction
    {
        #region Constants
        /// <summary>
        /// The logger is keyed on the open generic type, so every closed runner type shares it;
        /// subclasses declare their own.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(ActionRunnerBase<>));
        #endregion

        #region Fields
        protected readonly IDownloadService _downloadService;
        protected readonly IProcessService _processService;
        /// <summary>
        /// Maps a download URL to the local file name returned for it, matching URLs
        /// case-insensitively; entries are added or overwritten by DownloadFilesAsync and never
        /// removed here.
        /// </summary>
        private readonly Dictionary<string, string> _downloadedFilesCache = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        #endregion

        #region Constructors
        protected ActionRunnerBase(IDownloadService downloadService, IProcessService processService)
        {
            Argument.IsNotNull(() => downloadService);
            Argument.IsNotNull(() => processService);

            _downloadService = downloadService;
            _processService = processService;
        }
        #endregion

        #region Methods
        public async Task DownloadAsync(IReleaseChannelAction productAction, IProgress<int> progress = null)
        {
            Log.Info($"Downloading files for action {this}");

            try
            {
                progress?.Report(0);

                // If the action is not a TProductAction, the cast throws InvalidCastException,
                // which is logged and rethrown below like any download failure.
                await DownloadFilesAsync((TProductAction)productAction, progress);

                progress?.Report(100);

                Log.Info($"Downloaded files for action {this}");
            }
            catch (Exception ex)
            {
                Log.Error(ex, $"Failed to download files for action {this}");
                throw;
            }
        }

        public async Task ExecuteAsync(IReleaseChannelAction productAction, bool isDryRun)
        {
            Log.Info($"Executing action {this}");

            try
            {
                await ExecuteActionAsync((TProductAction)productAction, isDryRun);

                Log.Info($"Executed action {this}");
            }
            catch (Exception ex)
            {
                Log.Error(ex, $"Failed to execute action {this}");
                throw;
            }
        }

        /// <summary>
        /// Returns null when the URL was never downloaded by this instance or its download returned
        /// a blank file name.
        /// </summary>
        protected string GetLocalCacheFile(string url)
        {
            if (_downloadedFilesCache.TryGetValue(url, out var fileName))
            {
                return fileName;
            }

            return null;
        }

        protected virtual async Task DownloadFilesAsync(TProductAction productAction, IProgress<int> progress = null)
        {
            var downloads = productAction.GetDownloads();

            // Splits 0..100 evenly across downloads, truncated: 3 downloads give (int)33.33 = 33
            // each; with 0 downloads Math.Max avoids dividing by zero, the loop is skipped and
            // only 100 is reported.
            var progressPerStep = (int) (100d / Math.Max(1, downloads.Count));

            for (var i = 0; i < downloads.Count; i++)
            {
                var startProgress = i * progressPerStep;
                var endProgress = Math.Min(startProgress + progressPerStep, 100);

                // Scales a download's own 0..100 progress into its slice: with 33 per step,
                // minorStep is 0.33, so 50% of download 1 reports 33 + 16 = 49.
                var minorStep = progressPerStep / 100d;

                // Progress<int> posts its callback to the synchronization context captured here,
                // so sub-step reports can arrive after the step's end report.
                var minorProgress = new Progress<int>(x =>
                {
                    var curMinorProgress = (int) (x * minorStep);
                    var totalProgress = startProgress + curMinorProgress;

                    progress?.Report(totalProgress);
                });

                var download = downloads[i];
                var fileName = await _downloadService.DownloadFileAsync(download.Url, download.RelativeFileName, download.ForceDownload, minorProgress);

                if (!string.IsNullOrWhiteSpace(fileName))
                {
                    _downloadedFilesCache[download.Url] = fileName;
                }

                // endProgress is clamped to 100 so the last step never reports more than 100.
                progress?.Report(endProgress);
            }

            // Covers the truncation gap, e.g. 3 × 33 ends at 99 before this final 100.
            progress?.Report(100);
        }

        /// <summary>
        /// The default execution does nothing but wait 2.5 seconds.
        /// </summary>
        protected virtual async Task ExecuteActionAsync(TProductAction productAction, bool isDryRun)
        {
            await Task.Delay(2500);
        }

        protected virtual Task<int> RunProcessAsync(ProcessContext processContext, bool isDryRun)
        {
            // A TaskCompletionSource bridges the callback from StartProcess into an awaitable exit
            // code.
            var tcs = new TaskCompletionSource<int>();

            try
            {
                Log.Debug($"Executing '{processContext.FileName}' with arguments: '{processContext.Arguments}'");

                if (isDryRun)
                {
                    // In a dry run no process is started; the task completes with exit code 0
                    // after one second.
                    Task.Delay(1000).ContinueWith(x => tcs.SetResult(0));
                }
                else
                {
                    _processService.StartProcess(processContext, result =>
                    {
                        Log.Debug($"Process exited with code '{result}'");
                        tcs.SetResult(result);
                    });
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, $"Failed to execute '{processContext.FileName}'");
                // A failure to start becomes a faulted task rather than a synchronous throw, so
                // callers see it when awaiting.
                tcs.SetException(ex);
            }

            return tcs.Task;
        }
        #endregion
    }
}
