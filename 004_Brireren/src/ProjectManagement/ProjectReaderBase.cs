/*
 * Base for project readers that first load the settings stored for a location and then read the
 * project with them. The library's read entry point is overridden to fetch the settings through
 * the settings serialization service. It then hands both the location and the settings to an
 * abstract overload that subclasses implement.
 */
namespace Brireren.ProjectManagement
{
    using System;
    using System.Threading.Tasks;
    using Catel;
    using Catel.Configuration;
    using Catel.Logging;
    using Orc.FileSystem;

#pragma warning disable IDISP014 // Use a single instance of HttpClient.

    public abstract class ProjectReaderBase : Orc.ProjectManagement.ProjectReaderBase
    {
        #region Fields
        private readonly IDirectoryService _directoryService;
        private readonly IFileService _fileService;
        private readonly IProjectSettingsSerializationService _projectSettingsSerializationService;
        private readonly IConfigurationService _configurationService;
        private static readonly ILog Log = LogManager.GetLogger(typeof (ProjectReaderBase));
        #endregion

        #region Constructors
        protected ProjectReaderBase(IDirectoryService directoryService, IFileService fileService, IProjectSettingsSerializationService projectSettingsSerializationService, IConfigurationService configurationService)
        {
            Argument.IsNotNull("directoryService", directoryService);
            Argument.IsNotNull("fileService", fileService);
            Argument.IsNotNull("projectSettingsSerializationService", projectSettingsSerializationService);
            Argument.IsNotNull("configurationService", configurationService);

            _directoryService = directoryService;
            _fileService = fileService;
            _projectSettingsSerializationService = projectSettingsSerializationService;
            _configurationService = configurationService;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Settings are fully loaded before the subclass is called, so the subclass always receives
        /// the settings belonging to this location.
        /// </summary>
        protected override async Task<Orc.ProjectManagement.IProject> ReadFromLocationAsync(string location)
        {
            var projectSettings = await _projectSettingsSerializationService.LoadProjectSettingsForLocationAsync(location);

            var project = await ReadFromLocationAsync(location, projectSettings);
            return project;
        }

        /// <summary>
        /// Subclasses do the actual reading here and may use the settings' mappings and
        /// configuration overrides.
        /// </summary>
        protected abstract Task<Orc.ProjectManagement.IProject> ReadFromLocationAsync(string location, ProjectSettings projectSettings); 
        #endregion
    }
}
