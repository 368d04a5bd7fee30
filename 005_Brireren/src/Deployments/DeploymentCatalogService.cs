/*
 * Fetches the update catalog for an application: the URL comes from the application, the JSON is
 * downloaded over HTTP, and the result is deserialized with Newtonsoft.Json. A missing URL, a
 * failed download or an empty response all end in an empty DeploymentCatalog rather than an
 * exception, but malformed JSON is not caught here. Every step is virtual, so a subclass can
 * replace the download or the parsing.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Catel;
using Catel.Logging;
using MethodTimer;
using Newtonsoft.Json;

namespace Brireren.Deployments
{
    public class DeploymentCatalogService : IDeploymentCatalogService
    {
        #region Constants
        private static readonly ILog Log = LogManager.GetLogger(typeof(DeploymentCatalogService));
        #endregion

        #region Methods
        public virtual async Task<DeploymentCatalog> GetCatalogAsync(Application application)
        {
            Argument.IsNotNull(() => application);

            var catalogUrl = application.DeploymentCatalogUrl;
            if (string.IsNullOrWhiteSpace(catalogUrl))
            {
                Log.Info($"No deployment catalog uri available for '{application}'");
                return new DeploymentCatalog();
            }

            return await GetCatalogAsync(catalogUrl);
        }

        [Time]
        public virtual async Task<DeploymentCatalog> GetCatalogAsync(string url)
        {
            Argument.IsNotNullOrWhitespace(() => url);

            var catalogJson = await DownloadCatalogAsync(url);
            var catalog = await ParseCatalogAsync(catalogJson);
            return catalog;
        }

        /// <summary>
        /// Any exception, including network errors and non-success status codes, is logged and
        /// turned into a null result. ParseCatalogAsync treats that null as an empty catalog.
        /// </summary>
        public virtual async Task<string> DownloadCatalogAsync(string url)
        {
            try
            {
                using (var httpClient = new HttpClient())
                {
                    var catalogJson = await httpClient.GetStringAsync(url);
                    return catalogJson;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, $"Failed to download update catalog from '{url}'");
            }

            return null;
        }

        /// <summary>
        /// Contains no await, so it completes synchronously.
        /// </summary>
        public virtual async Task<DeploymentCatalog> ParseCatalogAsync(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return new DeploymentCatalog();
            }

            var catalog = JsonConvert.DeserializeObject<DeploymentCatalog>(json);
            return catalog;
        }
        #endregion
    }
}
