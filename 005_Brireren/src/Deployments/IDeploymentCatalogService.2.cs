/*
 * Produces a deployment catalog either from an Application or a URL, or in two steps:
 * DownloadCatalogAsync fetches the JSON text, and ParseCatalogAsync turns that text into a
 * DeploymentCatalog.
 */
namespace Brireren.Deployments
{
    using System.Diagnostics.CodeAnalysis;
    using System.Threading.Tasks;

    public interface IDeploymentCatalogService
    {
        Task<DeploymentCatalog> GetCatalogAsync(Application application);
        Task<DeploymentCatalog> GetCatalogAsync(string url);

        [SuppressMessage("Design", "CA1054:Uri parameters should not be strings")]
        Task<string> DownloadCatalogAsync(string url);
        Task<DeploymentCatalog> ParseCatalogAsync(string json);
    }
}
