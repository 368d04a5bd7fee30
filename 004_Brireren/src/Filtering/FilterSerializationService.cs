/*
 * Loads and saves filter schemes, adding read-only project filters to the application's own file.
 * Loading reads the given file through the base serializer. When a project is loaded or loading,
 * it then finds that project's filter file for the current Scope and appends its schemes, marked
 * as the Project group. Saving drops every scheme that has a group, so project schemes are never
 * written back into the application file. Set Scope before loading so the right project file is
 * chosen.
 */
using System.Linq;
using System.Threading.Tasks;
using Catel;
using Catel.Collections;
using Catel.Logging;
using Catel.Runtime.Serialization.Xml;
using Brireren.ProjectManagement;
using Brireren.Services;
using Orc.FileSystem;
using Orc.FilterBuilder;
using Orc.ProjectManagement;

namespace Brireren.Filtering
{
    public class FilterSerializationService : Orc.FilterBuilder.FilterSerializationService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(FilterSerializationService));

        private readonly IDirectoryService _directoryService;
        private readonly IFileService _fileService;
        private readonly IProjectManager _projectManager;
        private readonly IProjectSettingsSerializationService _projectSettingsSerializationService;
        private readonly IProjectSettingLocationService? _projectSettingLocationService;

        public FilterSerializationService(IDirectoryService directoryService, IFileService fileService, IXmlSerializer xmlSerializer, IProjectManager projectManager, IProjectSettingsSerializationService projectSettingsSerializationService, IProjectSettingLocationService projectSettingLocationService)
            : base(directoryService, fileService, xmlSerializer)
        {
            Argument.IsNotNull(() => directoryService);
            Argument.IsNotNull(() => fileService);
            Argument.IsNotNull(() => projectManager);
            Argument.IsNotNull(() => projectSettingsSerializationService);
            Argument.IsNotNull(() => projectSettingLocationService);

            _directoryService = directoryService;
            _fileService = fileService;
            _projectManager = projectManager;
            _projectSettingsSerializationService = projectSettingsSerializationService;
            _projectSettingLocationService = projectSettingLocationService;
        }

        /// <summary>
        /// The workspace scope passed to the settings location service to find the project filter
        /// file; it is read on each load, not captured.
        /// </summary>
        public string? Scope { get; set; }

        public override async Task<FilterSchemes> LoadFiltersAsync(string fileName)
        {
            var schemes = new FilterSchemes();

            var applicationFilterSchemes = await base.LoadFiltersAsync(fileName);
            schemes.Schemes.AddRange(applicationFilterSchemes.Schemes);

            var project = _projectManager.GetCurrentlyLoadedOrLoadingProject();
            if (project is not null)
            {
                // Project settings are loaded for the project's location on every call, so the
                // filter file path follows the settings as they are now.
                var projectSettings = await _projectSettingsSerializationService.LoadProjectSettingsForLocationAsync(project.Location);
                var scope = Scope;
                var workspaceFilterSchemesFile = _projectSettingLocationService!.GetFilterSchemesFile(projectSettings, scope!);
                // A project without a filter file adds nothing, which leaves only the application
                // schemes.
                if (_fileService.Exists(workspaceFilterSchemesFile))
                {
                    Log.Debug($"Loading project specific filters from '{workspaceFilterSchemesFile}'");

                    var projectFilterSchemes = await base.LoadFiltersAsync(workspaceFilterSchemesFile);
                    foreach (var scheme in projectFilterSchemes.Schemes)
                    {
                        // The group tag is what lets SaveFiltersAsync recognise these schemes and
                        // leave them out; the two flags stop users from editing or deleting them.
                        scheme.FilterGroup = "Project";
                        scheme.CanEdit = false;
                        scheme.CanDelete = false;

                        schemes.Schemes.Add(scheme);
                    }
                }
            }

            return schemes;
        }

        public override async Task SaveFiltersAsync(string fileName, FilterSchemes filterSchemes)
        {
            // We only want to save non-workspace schemes
            var schemes = new FilterSchemes();
            // Only schemes with a null FilterGroup are kept, so a list of three user schemes plus
            // two Project schemes saves just the three.
            schemes.Schemes.AddRange(filterSchemes.Schemes.Where(x => x.FilterGroup is null));

            await base.SaveFiltersAsync(fileName, schemes);
        }
    }
}
