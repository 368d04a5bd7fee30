/*
 * Chooses the project location to open at startup. It starts from the roaming "DataLocation"
 * setting, or "data" under the user roaming app-data directory if that setting is blank. A project
 * given on the command line overrides both. The result is made absolute and must exist as a file
 * or a directory, or the method returns null. A missing location is logged as a warning only when
 * it came from the command line.
 */
namespace Brireren.Services
{
    using System.Threading.Tasks;
    using Catel;
    using Catel.Configuration;
    using Catel.IO;
    using Catel.Logging;
    using Catel.Services;
    using Brireren.CommandLine;
    using Orc.CommandLine;
    using Orc.FileSystem;
    using Orc.ProjectManagement;
    using Path = System.IO.Path;

    public class InitialProjectLocationService : IInitialProjectLocationService
    {
        #region Fields
        private static readonly ILog Log = LogManager.GetCurrentClassLogger();

        private readonly IConfigurationService _configurationService;
        private readonly ICommandLineParser _commandLineParser;
        private readonly IFileService _fileService;
        private readonly IDirectoryService _directoryService;
        private readonly IProjectCommandLineContextProvider _projectCommandLineContextProvider;
        private readonly IAppDataService _appDataService;
        #endregion
        
        #region Constructors
        public InitialProjectLocationService(IConfigurationService configurationService, ICommandLineParser commandLineParser, IFileService fileService, IDirectoryService directoryService, IProjectCommandLineContextProvider projectCommandLineContextProvider, IAppDataService appDataService)
        {
            Argument.IsNotNull(() => configurationService);
            Argument.IsNotNull(() => commandLineParser);
            Argument.IsNotNull(() => fileService);
            Argument.IsNotNull(() => directoryService);
            Argument.IsNotNull(() => projectCommandLineContextProvider);
            Argument.IsNotNull(() => appDataService);

            _configurationService = configurationService;
            _commandLineParser = commandLineParser;
            _fileService = fileService;
            _directoryService = directoryService;
            _projectCommandLineContextProvider = projectCommandLineContextProvider;
            _appDataService = appDataService;
        }
        #endregion

        #region Methods
        public async Task<string?> GetInitialProjectLocationAsync()
        {
            // Stays true unless the command line supplies the location; it only decides how loudly
            // a missing location is logged.
            var autoDetermine = true;
            var projectLocation = _configurationService.GetRoamingValue<string>("DataLocation");
            if (string.IsNullOrWhiteSpace(projectLocation))
            {
                // For a roaming app-data directory of "C:\...\Roaming\App" this gives
                // "C:\...\Roaming\App\data".
                projectLocation = Path.Combine(_appDataService.GetApplicationDataDirectory(ApplicationDataTarget.UserRoaming), "data");
                Log.Debug("DataLocation is empty in configuration, determining the initial project location automatically to '{0}'", projectLocation);
            }

            var context = _projectCommandLineContextProvider.ProjectCommandLineContext;
            // The command-line project wins over both the configured and the default location.
            if (!string.IsNullOrWhiteSpace(context.Project))
            {
                projectLocation = context.Project;
                autoDetermine = false;
            }

            // A relative path is resolved against the current working directory, so "proj" becomes
            // "<cwd>\proj".
            projectLocation = Path.GetFullPath(projectLocation);
            // Either an existing file or an existing directory is accepted.
            if (!_fileService.Exists(projectLocation) && !_directoryService.Exists(projectLocation))
            {
                var message = $"Cannot use the project location '{ projectLocation }', it does not exist";
                if (!autoDetermine)
                {
                    Log.Warning(message);
                }
                else
                {
                    Log.Debug(message);
                }

                // Callers get null, not a location that does not exist.
                projectLocation = null;
            }

            return projectLocation;
        }
        #endregion
    }
}
