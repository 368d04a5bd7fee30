/*
 * Contract for obtaining the update catalog, either from an application's configured URL or from a
 * given URL.
 */
using System.Threading.Tasks;
using Catel;

namespace Brireren.Deployments
{
    public interface IDeploymentCatalogService
    {
        #region Methods
        Task<DeploymentCatalog> GetCatalogAsync(Application application);
        Task<DeploymentCatalog> GetCatalogAsync(string url);
        #endregion
    }
}
