/*
 * Checks whether a release channel can be updated, and updates it to its latest version.
 */
namespace ProductSuiteManager.Services
{
    using System.Threading.Tasks;

    public interface IApplyUpdateService
    {
        Task<int> UpdateToLatestVersionAsync(ReleaseChannel releaseChannel);

        bool CanUpdate(ReleaseChannel releaseChannel);
    }
}
