/*
 * Resolves and creates the per-user application data folders for every ApplicationDataTarget once,
 * at construction. Each folder is named after the company and the application, with a channel
 * suffix when side-by-side installations are enabled.
 */
using System.Collections.Generic;
using Catel;
using Catel.IO;
using Catel.Services;
using Brireren;
using Orc.FileSystem;

namespace Brireren.Services
{
    public class AppDataService : IAppDataService
    {
        private readonly ApplicationInfo _applicationInfo;
        private readonly IDirectoryService _directoryService;
        /// <summary>
        /// Filled for every enum value in the constructor, so lookups never miss for a defined
        /// target.
        /// </summary>
        private readonly Dictionary<ApplicationDataTarget, string> _paths = new Dictionary<ApplicationDataTarget, string>();

        public AppDataService(ApplicationInfo applicationInfo, IDirectoryService directoryService)
        {
            Argument.IsNotNull(() => applicationInfo);
            Argument.IsNotNull(() => directoryService);

            _applicationInfo = applicationInfo;
            _directoryService = directoryService;
            
            foreach (var applicationDataTarget in Enum<ApplicationDataTarget>.GetValues())
            {
                _paths[applicationDataTarget] = DetermineApplicationDataDirectory(applicationDataTarget);
            }
        }

        public string GetApplicationDataDirectory(ApplicationDataTarget applicationDataTarget)
        {
            return _paths[applicationDataTarget];
        }

        private string DetermineApplicationDataDirectory(ApplicationDataTarget applicationDataTarget)
        {
            var name = _applicationInfo.General.Name;

            // Example: name Brireren gives Brireren_beta on the Beta channel and Brireren_alpha on Alpha. Other
            // channels, or side-by-side support turned off, keep plain Brireren, so channels that run
            // side by side do not share folders.
            if (_applicationInfo.General.SupportSideBySideInstallations)
            {
                switch (_applicationInfo.General.DeploymentChannel)
                {
                    case DeploymentChannel.Alpha:
                        name += "_alpha";
                        break;

                    case DeploymentChannel.Beta:
                        name += "_beta";
                        break;
                }
            }

            // The folder is created right after the path is resolved, so callers of
            // GetApplicationDataDirectory always get a path that already exists.
            var path = Path.GetApplicationDataDirectory(applicationDataTarget, _applicationInfo.General.Company, name);

            // Always ensuring the directory exists
            _directoryService.Create(path);

            return path;
        }
    }
}
