/*
 * Downloads files to relative target paths, with an optional forced download and integer progress.
 * It also clears its cache, optionally for one relative subdirectory.
 */
namespace ProductSuiteManager.Services
{
    using System;
    using System.Threading.Tasks;

    public interface IDownloadService
    {
        Task ClearCacheAsync(string relativeSubDirectory = null);

        Task<string> DownloadFileAsync(string sourceUrl, string relativeTargetFile, bool forceDownload = false, IProgress<int> progress = null);
    }
}
