/*
 * Names of relative download subdirectories, such as the one for release info.
 */
namespace ProductSuiteManager
{
    internal static class DownloadDirectories
    {
        public const string ReleaseInfo = "releaseinfo";
    }
}
