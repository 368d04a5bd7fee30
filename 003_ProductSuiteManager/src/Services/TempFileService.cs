/*
 * Gives the application a temp folder under the system temp path, named by the entry assembly's
 * company and title plus the start time, and hands out file paths inside it after creating their
 * parent folders.
 */
using System;
using System.IO;
using Catel;
using Catel.Reflection;
using Orc.FileSystem;

namespace ProductSuiteManager.Services
{
    public class TempFileService : ITempFileService
    {
        #region Fields
        private readonly IDirectoryService _directoryService;
        #endregion

        #region Constructors
        public TempFileService(IDirectoryService directoryService)
        {
            Argument.IsNotNull(() => directoryService);

            _directoryService = directoryService;

            var entryAssembly = AssemblyHelper.GetEntryAssembly();

            // Instances created within the same second share one folder, because the timestamp has
            // one-second resolution.
            TempDirectory = Path.Combine(Path.GetTempPath(), entryAssembly.Company(), entryAssembly.Title(), DateTime.Now.ToString("yyyyMMddHHmmss"));

            _directoryService.Create(TempDirectory);
        }
        #endregion

        #region Properties
        public string TempDirectory { get; private set; }
        #endregion

        #region Methods
        public string GetTempFileName(string relativeFileName)
        {
            var filename = Path.Combine(TempDirectory, relativeFileName);

            var path = Path.GetDirectoryName(filename);
            _directoryService.Create(path);

            return filename;
        }
        #endregion
    }
}
