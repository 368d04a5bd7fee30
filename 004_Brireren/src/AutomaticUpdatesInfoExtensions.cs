/*
 * Builds an update-source path of the form root/AppName/sourceName/ with a trailing slash,
 * rejecting a null info.
 */
namespace Brireren
{
    using Catel;

    public static class AutomaticUpdatesInfoExtensions
    {
        public static string GetUpdatesSourcePath(this AutomaticUpdatesInfo updatesInfo, string root, string sourceName)
        {
            Argument.IsNotNull(() => updatesInfo);

            return $"{root}/{updatesInfo.AppName}/{sourceName}/";
        }
    }
}
