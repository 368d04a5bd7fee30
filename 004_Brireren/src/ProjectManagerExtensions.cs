/*
 * Location of the active project, or null when no project is active.
 */
namespace Brireren
{
    using Catel;
    using Orc.ProjectManagement;

    public static class ProjectManagerExtensions
    {
        public static string? GetActiveProjectLocation(this IProjectManager projectManager)
        {
            Argument.IsNotNull(() => projectManager);

            return projectManager.ActiveProject?.Location;
        }
    }
}
