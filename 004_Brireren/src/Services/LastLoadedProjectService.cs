/*
 * Remembers which projects were open and which one was active, using plugin-aware roaming
 * settings. Project.LastProjectLocation holds the locations joined by "|", and
 * Project.LastActiveProjectLocation holds the active one. LoadAsync loads the stored locations
 * that are not loaded yet as inactive projects, then activates the remembered project or the first
 * one. SaveAsync writes the current state, and ClearAsync blanks both values. When no project is
 * active, SaveAsync leaves the stored values alone unless ClearWhenNoProjectIsLoaded is set.
 */
namespace Brireren.Services
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading.Tasks;
	using Catel;
	using Catel.Configuration;
	using Catel.Logging;
	using Catel.Services;
	using Catel.Threading;
	using Orc.Extensibility;
	using Orc.ProjectManagement;
	using Path = Catel.IO.Path;

	public class LastLoadedProjectService : ILastLoadedProjectService
    {
		#region Fields
		private readonly IConfigurationService _configurationService;
		private readonly IProjectManager _projectManager;

		private static readonly ILog Log = LogManager.GetCurrentClassLogger();
		#endregion

		#region Constructors
		public LastLoadedProjectService(IConfigurationService configurationService, IProjectManager projectManager)
		{
			Argument.IsNotNull(() => configurationService);
			Argument.IsNotNull(() => projectManager);

			_configurationService = configurationService;
			_projectManager = projectManager;

            // False by default, so closing with no active project keeps the stored list for the
            // next start.
            ClearWhenNoProjectIsLoaded = false;
		}
		#endregion

		#region Properties
		public bool ClearWhenNoProjectIsLoaded { get; set; }
        #endregion

        #region Methods
        public virtual async Task LoadAsync()
		{
			var lastProjectLocation = _configurationService.GetPluginAwareValue("Project.LastProjectLocation", string.Empty);
			if (string.IsNullOrEmpty(lastProjectLocation))
			{
				Log.Debug("Cannot open last project location, it is empty");
				return;
			}

			// Drops locations that are already loaded and any duplicates, using exact
			// case-sensitive matching; for example, a stored "A|B|C" with A already loaded gives B
			// and C.
			var locationsToLoad = lastProjectLocation.Split(new[] { "|" }, StringSplitOptions.None).Except(_projectManager.Projects.Select(x => x.Location)).ToArray();
			if (!locationsToLoad.Any())
			{
				Log.Debug("All last project locations are already loaded");
				return;
			}

			List<string> projectLocationToLoad = new();
			switch (_projectManager.ProjectManagementType)
			{
				case ProjectManagementType.SingleProject:
					// In single-project mode only the last remaining location is loaded; from B
					// and C that is C.
					projectLocationToLoad.Add(locationsToLoad.Last());
					break;

				case ProjectManagementType.MultipleProjects:
					projectLocationToLoad.AddRange(locationsToLoad);
					break;
			}

			foreach (var locationToLoad in projectLocationToLoad)
			{
				// Projects load one after another and stay inactive, so activation happens once,
				// after all of them are loaded.
				await _projectManager.LoadInactiveAsync(locationToLoad);
			}

			var activeProjectLocation = _configurationService.GetPluginAwareValue("Project.LastActiveProjectLocation", string.Empty);
			// An empty value is only logged; the code goes on and activates the first project
			// instead.
			if (string.IsNullOrEmpty(activeProjectLocation))
			{
				Log.Debug("Cannot activate last active project, the last active project location is empty");				
			}

			// Looks for an exact, case-sensitive location match and otherwise takes the first
			// project, which may be one that was loaded before this call.
			var projectToActivate = _projectManager.Projects.FirstOrDefault(x => string.Equals(x.Location, activeProjectLocation))
				?? _projectManager.Projects.FirstOrDefault();

			if (projectToActivate is not null)
			{
				await _projectManager.SetActiveProjectAsync(projectToActivate).ConfigureAwait(false);
			}
		}

		public virtual Task SaveAsync()
		{
			var activeProjectLocation = _projectManager.GetActiveProjectLocation();
			// When the flag is set, the code goes on to store the current project list, which may
			// be empty, together with a blank active location.
			if (string.IsNullOrWhiteSpace(activeProjectLocation) && !ClearWhenNoProjectIsLoaded)
			{
				Log.Debug("No project loaded, not clearing the because ClearWhenNoProjectIsLoaded is set to false");
				return TaskHelper.Completed;
			}

			var locations = _projectManager.Projects.Select(x => x.Location).ToArray();
			Log.Debug("Storing last project locations");

			// Joined with "|" so that the split in LoadAsync gets the same locations back.
			var lastProjectLocation = string.Join("|", locations);

			_configurationService.SetPluginAwareValue("Project.LastProjectLocation", lastProjectLocation);
			_configurationService.SetPluginAwareValue("Project.LastActiveProjectLocation", activeProjectLocation);
			return TaskHelper.Completed;
		}

		public virtual Task ClearAsync()
		{
			// With both values blank, the next LoadAsync returns early without loading anything.
			_configurationService.SetPluginAwareValue("Project.LastProjectLocation", string.Empty);
			_configurationService.SetPluginAwareValue("Project.LastActiveProjectLocation", string.Empty);
			return TaskHelper.Completed;
		}
		#endregion
	}
}
