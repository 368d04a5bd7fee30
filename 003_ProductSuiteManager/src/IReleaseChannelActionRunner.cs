/*
 * Carries out an action in two calls. DownloadAsync can report integer progress, and ExecuteAsync
 * takes a dry-run flag like the command-line option.
 */
namespace ProductSuiteManager
{
    using System;
    using System.Threading.Tasks;

    public interface IReleaseChannelActionRunner
    {
        Task DownloadAsync(IReleaseChannelAction releaseChannelAction, IProgress<int> progress = null);

        Task ExecuteAsync(IReleaseChannelAction releaseChannelAction, bool isDryRun);
    }
}
