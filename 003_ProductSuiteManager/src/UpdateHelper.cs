/*
 * Locates the update executable of an installed release channel and checks whether that file
 * exists on disk.
 */
namespace ProductSuiteManager
{
    using Brireren.Deployments;
    using System.Collections.Generic;
    using System.IO;
    using Catel.Logging;

    public static class UpdateHelper
    {
        #region Methods
        public static List<string> GetUpdateSystemPaths(ReleaseChannel releaseChannel)
        {
            var paths = new List<string>();

            // Only installed channels contribute a path, so an uninstalled one yields an empty
            // list and IsUpdateSystemAvailable returns false without touching the disk. Directory
            // must be set, since Path.Combine rejects null.
            if (releaseChannel.IsInstalled)
            {
                paths.Add(Path.Combine(releaseChannel.Directory, "update.exe"));
            }

            return paths;
        }

        public static bool IsUpdateSystemAvailable(ReleaseChannel releaseChannel)
        {
            var paths = GetUpdateSystemPaths(releaseChannel);
            foreach (var path in paths)
            {
                var exists = File.Exists(path);
                if (exists)
                {
                    return true;
                }
            }

            return false;
        }
        #endregion
    }
}
