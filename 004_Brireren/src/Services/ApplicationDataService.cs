/*
 * Exposes the user roaming folder from IAppDataService as the application data root;
 * AppDataService has already created that folder.
 */
using Catel;
using Catel.IO;
using Catel.Services;

namespace Brireren.Services
{
    public class ApplicationDataService : IApplicationDataService
    {
        private readonly IAppDataService _appDataService;

        public ApplicationDataService(IAppDataService appDataService)
        {
            Argument.IsNotNull(() => appDataService);

            _appDataService = appDataService;
        }

        public string GetApplicationDataRoot()
        {
            return _appDataService.GetApplicationDataDirectory(ApplicationDataTarget.UserRoaming);
        }
    }
}
