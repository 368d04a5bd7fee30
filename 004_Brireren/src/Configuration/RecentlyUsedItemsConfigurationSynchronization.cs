/*
 * Adds the location of each loaded project to the recently used items, stamped with the local
 * time. It also adds the project that is already active when the instance is created. The
 * subscription to ProjectLoadedAsync is never removed.
 */
namespace Brireren.Configuration
{
    using System;
    using System.Threading.Tasks;
    using Catel;
    using Catel.Logging;
    using Catel.Threading;
    using Orc.ProjectManagement;
    using Orchestra.Models;
    using Orchestra.Services;

    public class RecentlyUsedItemsConfigurationSynchronization
    {
        #region Fields
        private readonly IRecentlyUsedItemsService _recentlyUsedItemsService;
        #endregion

        #region Constructors
        public RecentlyUsedItemsConfigurationSynchronization(IRecentlyUsedItemsService recentlyUsedItemsService, IProjectManager projectManager)
        {
            Argument.IsNotNull(() => recentlyUsedItemsService);
            Argument.IsNotNull(() => projectManager);

            _recentlyUsedItemsService = recentlyUsedItemsService;

            projectManager.ProjectLoadedAsync += OnProjectLoadedAsync;

            // Dragons: in case the project manager loaded a project and
            // we opened this page, make sure we add that project to the recent list
            if (projectManager.ActiveProject is null)
            {
                // Nothing is active yet, so only later loads will be recorded.
                return;
            }

            // We don't really care about the result
            AddProjectToRecentlyUsedItemsAsync(projectManager.ActiveProject.Location);
        }

        private Task OnProjectLoadedAsync(object sender, ProjectEventArgs e)
        {
            // A null project or location results in nothing being added.
            var location = e.Project?.Location;
            return AddProjectToRecentlyUsedItemsAsync(location);
        }

        private Task AddProjectToRecentlyUsedItemsAsync(string location)
        {
            if (!string.IsNullOrWhiteSpace(location))
            {
                _recentlyUsedItemsService.AddItem(new RecentlyUsedItem(location, DateTime.Now));
            }

            // The work is synchronous. A completed task is returned so the method fits the async
            // event signature.
            return TaskHelper.Completed;
        }
        #endregion
    }
}
