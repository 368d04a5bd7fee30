/*
 * Default workspace name, also the default for the last-workspace setting, and a temporary
 * workspace name.
 */
namespace Brireren
{
    public static class Workspaces
    {
        public const string DefaultWorkspaceName = "Default";
        public const string TemporaryWorkspaceName = "_1T2e3m4p5o6r7a8ry_";
    }
}
