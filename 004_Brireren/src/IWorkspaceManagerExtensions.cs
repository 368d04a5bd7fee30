/*
 * Returns the first of the manager's workspaces titled exactly Default, or null when there is
 * none; the manager must not be null.
 */
namespace Brireren
{
    using System.Linq;
    using JetBrains.Annotations;
    using Orc.WorkspaceManagement;
    using Catel;

    public static class IWorkspaceManagerExtensions
    {
        public static IWorkspace GetDefaultWorkspace(this IWorkspaceManager workspaceManager)
        {
            Argument.IsNotNull(() => workspaceManager);

            return workspaceManager.Workspaces.FirstOrDefault(x => x.IsDefault());
        }
    }
}
