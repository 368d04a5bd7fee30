/*
 * Turns full paths into paths relative to the application data root and makes sure the matching
 * folder exists under that root. GetRelativeFile splits off the file name, lets
 * GetRelativeDirectory create the folder, and joins the name back on.
 */
using System.IO;
using Catel;

namespace Brireren.Services
{
    public static class IApplicationDataServiceExtensions
    {
        public static string GetRelativeDirectory(this IApplicationDataService applicationDataService, string fullPath)
        {
            Argument.IsNotNull(() => applicationDataService);

            var appDataRoot = applicationDataService.GetApplicationDataRoot();
            var relativePath = Catel.IO.Path.GetRelativePath(fullPath, appDataRoot);

            // Create the directory if it doesn't exist
            var appDataRelativeDirectory = Catel.IO.Path.GetFullPath(relativePath, appDataRoot);
            // For root C:\Data and C:\Data\logs, the folder C:\Data\logs is created if it is
            // missing; an existing folder is left as it is.
            Directory.CreateDirectory(appDataRelativeDirectory);

            return relativePath;
        }

        public static string GetRelativeFile(this IApplicationDataService applicationDataService, string fullPath)
        {
            Argument.IsNotNull(() => applicationDataService);

            var directory = Catel.IO.Path.GetDirectoryName(fullPath);
            var fileName = Catel.IO.Path.GetFileName(fullPath);
            var relativeDirectory =  applicationDataService.GetRelativeDirectory(directory);

            return Catel.IO.Path.Combine(relativeDirectory, fileName);
        }
    }
}
