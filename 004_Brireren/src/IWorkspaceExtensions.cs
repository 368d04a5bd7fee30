/*
 * A workspace counts as the default only when its title is exactly "Default", compared
 * case-sensitively.
 */
namespace Brireren
{
    using System;
    using Orc.WorkspaceManagement;

    public static class IWorkspaceExtensions
    {
        public static bool IsDefault(this IWorkspace workspace)
        {
            return String.Equals(workspace.Title, "Default");
        }
    }
}
