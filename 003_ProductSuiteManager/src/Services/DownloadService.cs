/*
 * Downloads files over HTTP into a cache under the application data directory and returns the
 * local path, reusing a cached file when a completed copy exists. Completion is tracked with a
 * sibling marker file ending in .downloading. The marker is written before the transfer and
 * deleted after it succeeds, so any file still paired with a marker is treated as incomplete. The
 * cache can be cleared as a whole or one subdirectory at a time.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Catel;
using Catel.Logging;
using Orc.FileSystem;

namespace ProductSuiteManager.Services
{
    public class DownloadService : IDownloadService
    {
        private static readonly ILog Log = LogManager.GetCurrentClassLogger();

        private readonly IDirectoryService _directoryService;
        private readonly IFileService _fileService;

        /// <summary>
        /// One client is shared by all downloads. Each request may wait up to five minutes for the
        /// response headers; the body is then copied to the file as it arrives.
        /// </summary>
        private readonly HttpClient _httpClient;

        public DownloadService(IDirectoryService directoryService, IFileService fileService)
        {
            Argument.IsNotNull(() => directoryService);
            Argument.IsNotNull(() => fileService);

            _directoryService = directoryService;
            _fileService = fileService;

            _httpClient = new HttpClient
            {
                Timeout = TimeSpan.FromMinutes(5)
            };
            _httpClient.AcceptGzipAndDeflate();
        }

        /// <summary>
        /// Deletes recursively. Passing releaseinfo, for example, removes every cached release list
        /// and catalog but leaves other downloads. It runs synchronously even though it returns a
        /// Task.
        /// </summary>
        public async Task ClearCacheAsync(string relativeSubDirectory = null)
        {
            Log.Debug("Clearing download cache");

            var cacheDirectory = GetCacheDirectory();
            if (!string.IsNullOrWhiteSpace(relativeSubDirectory))
            {
                cacheDirectory = Path.Combine(cacheDirectory, relativeSubDirectory);
            }

            _directoryService.Delete(cacheDirectory, true);

            Log.Info("Clearing download cache");
        }

        public async Task<string> DownloadFileAsync(string sourceUrl, string relativeTargetFile, bool forceDownload = false, IProgress<int> progress = null)
        {
            Argument.IsNotNullOrWhitespace(() => sourceUrl);
            Argument.IsNotNullOrWhitespace(() => relativeTargetFile);

            Log.Debug($"Downloading file '{sourceUrl}'");

            var localFile = GetCacheFileName(relativeTargetFile);
            var localFileDownloading = localFile + ".downloading";

            // Try to get from cache
            if (!forceDownload)
            {
                // A failure while checking the cache is logged, and the method falls through to a
                // fresh download.
                try
                {
                    // We might have aborted an previous attempt, when an '.downloading' file is still left, this
                    // instantly makes the download "invalid" so we need to continue with a new downloaded. If not,
                    // we don't provide a  "downloaded" release, but an invalid release.

                    if (_fileService.Exists(localFile) && !_fileService.Exists(localFileDownloading))
                    {
                        Log.Debug($"Cache file for '{sourceUrl}' exists, returning cache version instead");
                        progress?.Report(100);

                        return localFile;
                    }
                }
                catch (Exception ex)
                {
                    Log.Warning(ex, $"Failed to check whether existing file '{sourceUrl}' could be used, deleting to use a new version");
                }
            }

            // Note: make sure we remove the original file (otherwise we could upload corrupted files from
            // a destroyed, aborted or faulty stream)
            _fileService.Delete(localFile);

            // Creates the cache subfolder, such as releaseinfo/{slug}, before the marker is
            // written into it.
            var directory = Path.GetDirectoryName(localFileDownloading);
            _directoryService.Create(directory);

            // Write the existing file so we know that we are still downloading
            await _fileService.WriteAllTextAsync(localFileDownloading, sourceUrl);

            // A non-success status or network error throws here and leaves the marker in place, so
            // the next call downloads again instead of returning the file.
            using (var response = await _httpClient.GetAsync(sourceUrl, HttpCompletionOption.ResponseHeadersRead))
            {
                response.EnsureSuccessStatusCode();

                using (var writer = _fileService.Create(localFile))
                {
                    await response.Content.CopyContentToStreamAsync(writer, progress);
                }
            }

            // Remove the tmp file again
            _fileService.Delete(localFileDownloading);
            
            return localFile;
        }

        /// <summary>
        /// Overridable to relocate the cache; GetCacheFileName and ClearCacheAsync both build on
        /// it.
        /// </summary>
        protected virtual string GetCacheDirectory()
        {
            var cachePath = Path.Combine(Catel.IO.Path.GetApplicationDataDirectory(), "downloads");
            return cachePath;
        }

        protected virtual string GetCacheFileName(string relativeFileName)
        {
            var cachedFile = Path.Combine(GetCacheDirectory(), relativeFileName);
            return cachedFile;
        }
    }
}
