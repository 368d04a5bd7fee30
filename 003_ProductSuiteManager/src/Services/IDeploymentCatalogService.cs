/*
 * Contract for retrieving a product's deployment catalog asynchronously.
 */
using System.Threading.Tasks;

namespace ProductSuiteManager.Services
{
    using Brireren.Deployments;

    public interface IDeploymentCatalogService
    {
        Task<DeploymentCatalog> GetCatalogAsync(Product product);
    }
}
