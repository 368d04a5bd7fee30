/*
 * Base for project writers that load the settings stored for the target location before writing.
 * The library's write entry point is overridden to fetch those settings through the settings
 * serialization service. It then passes the project, location and settings to an abstract overload
 * that subclasses implement, and returns that overload's result.
 */
namespace Brireren.ProjectManagement
{
#pragma warning disable IDISP014 // Use a single instance of HttpClient.
    using System;
    using Catel;
    using Catel.Configuration;
    using Catel.Logging;
    using Orc.FileSystem;
    using Orc.ProjectManagement;

    public abstract class ProjectWriterBase<TProject> : Orc.ProjectManagement.ProjectWriterBase<TProject> where TProject : IProject
    {
        #region Fields
        private readonly IDirectoryService _directoryService;
        private readonly IFileService _fileService;
        private readonly IProjectSettingsSerializationService _projectSettingsSerializationService;
        private readonly IConfigurationService _configurationService;
        /// <summary>
        /// The logger is keyed by the open generic type, so every closed ProjectWriterBase of some
        /// project type logs under the same name.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof (ProjectWriterBase<>));
        #endregion

        #region Constructors
        protected ProjectWriterBase(IDirectoryService directoryService, IFileService fileService, IProjectSettingsSerializationService projectSettingsSerializationService, IConfigurationService configurationService)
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
        /// Settings come from the destination location, so saving to a new location uses that
        /// location's settings, not the ones the project was read with.
        /// </summary>
        protected override async System.Threading.Tasks.Task<bool> WriteToLocationAsync(TProject project, string location)
        {
            var projectSettings = await _projectSettingsSerializationService.LoadProjectSettingsForLocationAsync(location);

            var result = await WriteToLocationAsync(project, location, projectSettings);
            return result;
        }

        /// <summary>
        /// Subclasses perform the write here. Their bool result is returned unchanged by the public
        /// entry point.
        /// </summary>
        protected abstract System.Threading.Tasks.Task<bool> WriteToLocationAsync(TProject project, string location, ProjectSettings projectSettings);
        #endregion
    }
}
