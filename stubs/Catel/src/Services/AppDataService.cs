// Stand-in for Catel's AppDataService (Catel.Services), written for this project; holds only the
// members the project calls. The directories of the entry assembly's company and product.
using Catel.IO;

namespace Catel.Services
{
    public class AppDataService : IAppDataService
    {
        public string GetApplicationDataDirectory(ApplicationDataTarget applicationDataTarget)
            => Path.GetApplicationDataDirectory(applicationDataTarget);
    }
}
