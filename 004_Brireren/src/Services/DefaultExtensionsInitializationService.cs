/*
 * Default plugin start-up that only logs an info message; the async method awaits nothing and
 * completes at once.
 */
using System.Threading.Tasks;
using Catel.Logging;

namespace Brireren.Services
{
    public class DefaultExtensionsInitializationService : IExtensionsInitializationService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(DefaultExtensionsInitializationService));

        public virtual async Task InitializePluginsAsync()
        {
            Log.Info($"Initializing plugins");
        }
    }
}
