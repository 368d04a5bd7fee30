/*
 * Parses release information text for one deployment channel into a list of ReleaseInfo entries.
 */
namespace ProductSuiteManager.Services
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Brireren;

    public interface IReleaseInfoParserService
    {
        Task<List<ReleaseInfo>> ParseReleasesAsync(string contents, DeploymentChannel channel);
    }
}
