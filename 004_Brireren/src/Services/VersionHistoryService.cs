/*
 * Records which version of the application was launched by appending one timestamped line to a log
 * file in the user's roaming data folder. The constructor captures the entry assembly once.
 * LogCurrentVersion gets the path from GetFilePath and appends the entry. Any failure while
 * writing is logged as a warning instead of being thrown, but the path lookup runs outside that
 * handling.
 */
using System;
using System.IO;
using System.Reflection;
using Catel;
using Catel.IO;
using Catel.Logging;
using Catel.Reflection;
using Catel.Services;

namespace Brireren.Services
{
    public class VersionHistoryService : IVersionHistoryService
    {
        #region Constants

        private static readonly ILog Log = LogManager.GetLogger(typeof(VersionHistoryService));

        #endregion

        #region Fields
        private readonly Assembly _entryAssembly;
        private readonly IAppDataService _appDataService;
        #endregion

        #region Constructors
        public VersionHistoryService(IAppDataService appDataService)
        {
            Argument.IsNotNull(() => appDataService);

            _appDataService = appDataService;
            // Resolved once at construction, so every call logs the same assembly's version.
            _entryAssembly = AssemblyHelper.GetEntryAssembly();
        }
        #endregion

        #region IVersionHistoryService Members
        public void LogCurrentVersion()
        {
            var filePath = GetFilePath();

            try
            {
                Log.Debug("Writing current version to '{0}'", filePath);

                // Opening with append set to true adds to the end of an existing file or creates
                // it, so entries from earlier runs are kept.
                using (var streamWriter = new StreamWriter(filePath, true))
                {
                    var currentVersion = _entryAssembly.InformationalVersion();
                    // An empty or whitespace informational version falls back to the assembly
                    // version as formatted by Version(3).
                    if (string.IsNullOrWhiteSpace(currentVersion))
                    {
                        currentVersion = _entryAssembly.Version(3);
                    }

                    // Each line is the local time to the second, four spaces, then the version.
                    var text = $"{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}    {currentVersion}";
                    streamWriter.WriteLine(text);
                    streamWriter.Flush();
                }
            }
            catch (Exception ex)
            {
                // The exception is not rethrown, so a failed write does not interrupt the caller.
                Log.Warning(ex, "Failed to write version to version history");
            }
        }

        /// <summary>
        /// The file name is fixed, and the folder comes from the app data service's roaming-user
        /// target; subclasses can override the path.
        /// </summary>
        protected virtual string GetFilePath()
        {
            var applicationDataDirectory = _appDataService.GetApplicationDataDirectory(ApplicationDataTarget.UserRoaming);
            return Catel.IO.Path.Combine(new[] {applicationDataDirectory, "versionhistory.log" });
        }

        #endregion
    }
}
