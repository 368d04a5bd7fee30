// Stand-in for Catel's IAppDataService (Catel.Services), written for this project; holds only the
// members the project calls.
using Catel.IO;

namespace Catel.Services
{
    public interface IAppDataService
    {
        string GetApplicationDataDirectory(ApplicationDataTarget applicationDataTarget);
    }
}
