/*
 * Loads a product's deployment catalog asynchronously.
 */
namespace ProductSuiteManager.Services
{
    using System.Threading.Tasks;
    using Brireren.Deployments;

    public interface IDeploymentCatalogService
    {
        Task<DeploymentCatalog> GetCatalogAsync(Product product);
    }
}
