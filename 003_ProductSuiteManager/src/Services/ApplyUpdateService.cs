/*
 * Updates an installed product for a given release channel by running that product's own updater
 * silently against a feed address. The address comes from the channel's configuration file through
 * the configuration reader, with the channel's default Url as a fallback. The updater executable
 * is the first existing path among those that the update helper lists.
 */
namespace ProductSuiteManager.Services
{
    using System.Threading.Tasks;
    using Catel.Logging;
    using Orc.FileSystem;
    using Catel.Services;
    using Catel;

    public class ApplyUpdateService : IApplyUpdateService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ApplyUpdateService));

        private readonly IConfigurationReaderService _configurationReaderService;
        private readonly IFileService _fileService;
        private readonly IProcessService _processService;

        public ApplyUpdateService(IConfigurationReaderService configurationReaderService, IFileService fileService,
            IProcessService processService)
        {
            Argument.IsNotNull(() => configurationReaderService);
            Argument.IsNotNull(() => fileService);
            Argument.IsNotNull(() => processService);

            _configurationReaderService = configurationReaderService;
            _fileService = fileService;
            _processService = processService;
        }

        /// <summary>
        /// Only reports whether UpdateHelper finds the update system for the channel; it does not
        /// check the configuration or the feed address.
        /// </summary>
        public bool CanUpdate(ReleaseChannel releaseChannel)
        {
            Argument.IsNotNull(() => releaseChannel);

            if (!UpdateHelper.IsUpdateSystemAvailable(releaseChannel))
            {
                return false;
            }

            return true;
        }

        public async Task<int> UpdateToLatestVersionAsync(ReleaseChannel releaseChannel)
        {
            Argument.IsNotNull(() => releaseChannel);

            Log.Debug($"Trying to update '{releaseChannel}' to the latest version");

            // For a channel whose Channel value is beta, this reads the element
            // AutomaticUpdates.Channels.beta. A missing file, a missing element or a blank value
            // all lead to the fallback below.
            var key = $"AutomaticUpdates.Channels.{releaseChannel.Channel}";
            var url = _configurationReaderService.GetConfigurationValue(releaseChannel, key);
            if (string.IsNullOrWhiteSpace(url))
            {
                Log.Warning($"Failed to read configuration key '{key}', falling back to default values");
                url = releaseChannel.Url;
            }

            Log.Debug($"Going to check for & install updates for url '{url}'");

            var updaterPaths = UpdateHelper.GetUpdateSystemPaths(releaseChannel);
            // Candidate paths are tried in order and only the first one that exists is run. Its
            // exit code is returned as is, and -1 means that none of the paths existed.
            foreach (var updaterPath in updaterPaths)
            {
                if (!_fileService.Exists(updaterPath))
                {
                    continue;
                }

                var processContext = new ProcessContext
                {
                    FileName = updaterPath,
                    Arguments = $"--update={url} --silent",
                    WorkingDirectory = releaseChannel.Directory
                };
                var processResult = await _processService.RunAsync(processContext);
                return processResult.ExitCode;
            }

            return -1;
        }
    }
}
