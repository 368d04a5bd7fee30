/*
 * Extension methods for the project manager that check a project's dirty state on the UI thread
 * and find the project currently being loaded. The dirty check gets the dispatcher from the
 * default service locator and reads the flag inside the dispatcher call. The lookup returns a
 * project only while the manager reports a load in progress.
 */
namespace Brireren.ProjectManagement
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Catel;
    using Catel.IoC;
    using Catel.Logging;
    using Catel.Services;
    using Orc.ProjectManagement;

    public static class IProjectManagerExtensions
    {
        #region Fields

        private static readonly ILog Log = LogManager.GetLogger(typeof(IProjectManagerExtensions));

        #endregion

        #region Methods
        /// <summary>
        /// Reads IsDirty inside the dispatcher call, which runs on the UI thread. A null project
        /// yields false rather than an exception, and only projectManager is checked for null.
        /// </summary>
        public static async Task<bool> IsProjectLoadedAndDirtyAsync(this IProjectManager projectManager, ProjectBase project)
        {
            Argument.IsNotNull("projectManager", projectManager);

            Log.Debug($"Checkin is dirty for project {ObjectToStringHelper.ToString(project?.Location)}");

            var serviceLocator = ServiceLocator.Default;
            var dispatcherService = serviceLocator.ResolveType<IDispatcherService>();

            var isDirty = await dispatcherService.InvokeAsync(() =>
            {
                Log.Debug($"Checkin is dirty for project {ObjectToStringHelper.ToString(project?.Location)} in UI thread");

                return (project is not null) &&
                       (project.IsDirty);
            });

            return isDirty;
        }

        /// <summary>
        /// Returns null whenever no load is in progress, even if projects are open. Any management
        /// type other than single or multiple documents throws ArgumentOutOfRangeException.
        /// </summary>
        public static IProject? GetCurrentlyLoadedOrLoadingProject(this IProjectManager projectManager)
        {
            Argument.IsNotNull("projectManager", projectManager);

            IProject? project = null;

            if (projectManager.IsLoading)
            {
                switch (projectManager.ProjectManagementType)
                {
                    case ProjectManagementType.SingleDocument:
                    case ProjectManagementType.MultipleDocuments:
                        // The active project wins. Otherwise the last entry in Projects is used,
                        // which is null if the list is empty.
                        project = projectManager.ActiveProject ?? projectManager.Projects.LastOrDefault();
                        break;

                    default:
                        throw new ArgumentOutOfRangeException(nameof(projectManager.ProjectManagementType), $"Project management type '{projectManager.ProjectManagementType}' is not yet supported");
                }
            }

            return project;
        }
        #endregion
    }
}
