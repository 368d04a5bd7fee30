/*
 * Finds and reads the per-project settings file. LoadProjectSettingsForLocationAsync turns a
 * project location into a directory, looks for projectsettings.xml there and hands an open stream
 * to DeserializeProjectSettingsAsync. That method parses the XML and builds the result with
 * ProjectSettings.LoadFromXml. When no settings come back, an empty ProjectSettings bound to the
 * same directory and configuration service is returned, so callers always get a non-null object.
 */
using Catel.Configuration;
using Catel.IoC;
using Catel.Logging;
using Orc.FileSystem;
using System;
using System.Threading.Tasks;

namespace Brireren.ProjectManagement
{
    using System.IO;
    using System.Xml.Linq;
    using Catel;
    using Catel.Logging;
    using Orc.FileSystem;

    public class ProjectSettingsSerializationService : IProjectSettingsSerializationService
    {
        #region Fields
        private static readonly ILog Log = LogManager.GetLogger(typeof(ProjectSettingsSerializationService));
        private readonly IConfigurationService _configurationService;
        private readonly IDirectoryService _directoryService;
        private readonly IFileService _fileService;
        #endregion

        #region Constructors
        public ProjectSettingsSerializationService(IConfigurationService configurationService, IDirectoryService directoryService, IFileService fileService)
        {
            Argument.IsNotNull(() => configurationService);
            Argument.IsNotNull(() => directoryService);
            Argument.IsNotNull(() => fileService);

            _configurationService = configurationService;
            _directoryService = directoryService;
            _fileService = fileService;
        }
        #endregion

        /// <summary>
        /// A location that is an existing file resolves to its folder: "work/demo.proj" gives
        /// "work", and the file looked for is "work/projectsettings.xml". An existing folder, or a
        /// path that exists as neither, is used as given.
        /// </summary>
        public async Task<ProjectSettings> LoadProjectSettingsForLocationAsync(string projectLocation)
        {
            string projectDirectory;
            if (_fileService.Exists(projectLocation))
            {
                projectDirectory = Path.GetDirectoryName(projectLocation);
            }
            else if (_directoryService.Exists(projectLocation))
            {
                projectDirectory = projectLocation;
            }
            else
            {
                projectDirectory = projectLocation;
            }

            ProjectSettings projectSettings = null;

            // An empty directory, such as a bare file name with no folder part, skips the lookup
            // and falls through to empty settings.
            if (!string.IsNullOrEmpty(projectDirectory))
            {
                var settingsFile = Path.Combine(projectDirectory, "projectsettings.xml");
                if (_fileService.Exists(settingsFile))
                {
                    Log.Debug(string.Format("Using project settings from '{0}'", settingsFile));
                    // The using block closes the file even when parsing throws; a parse error is
                    // not caught here and reaches the caller.
                    using (var stream = _fileService.OpenRead(settingsFile))
                    {
                        projectSettings = await DeserializeProjectSettingsAsync(stream, projectDirectory);
                    }
                }
            }

            // This also covers LoadFromXml returning null.
            if (projectSettings == null)
            {
                Log.Debug("No project settings found for project location, returning empty project settings");
                projectSettings = new ProjectSettings(projectDirectory, _configurationService);
            }

            return projectSettings;
        }

        public async Task<ProjectSettings> DeserializeProjectSettingsAsync(Stream stream, string projectDirectory)
        {
            Argument.IsNotNull(() => stream);

            // The whole stream is read as text before parsing, so the XML must fit in memory;
            // malformed XML makes XDocument.Parse throw.
            var streamReader = new StreamReader(stream);
            var xml = await streamReader.ReadToEndAsync();

            var xDocument = XDocument.Parse(xml);
            var projectSettings = ProjectSettings.LoadFromXml(xDocument.Root, projectDirectory, _configurationService);

            return projectSettings;
        }
    }
}
