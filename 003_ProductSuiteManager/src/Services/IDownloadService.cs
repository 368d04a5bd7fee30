/*
 * Contract for cached file downloads and for clearing all or part of that cache.
 */
using System.Threading.Tasks;

namespace ProductSuiteManager.Services
{
    using System;

    public interface IDownloadService
    {
        Task ClearCacheAsync(string relativeSubDirectory = null);
        Task<string> DownloadFileAsync(string sourceUrl, string relativeTargetFile, bool forceDownload = false, IProgress<int> progress = null);
    }
}
