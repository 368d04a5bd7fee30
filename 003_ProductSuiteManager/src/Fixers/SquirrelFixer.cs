/*
 * Keeps the Squirrel update executable of every Squirrel-installed release channel in step with a
 * copy embedded in the entry assembly. The constructor extracts that copy to a temp path and reads
 * its file version. ValidateAsync checks each update path against that version and flags files
 * that are tiny, outdated or missing. FixAsync overwrites every update path with the extracted
 * copy. Both later steps depend on the temp file and the reference version set up during
 * construction.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Catel;
using Catel.Data;
using Catel.IO;
using Catel.Logging;
using Catel.Reflection;
using Orc.FileSystem;
using ProductSuiteManager.Services;

namespace ProductSuiteManager.Fixers
{
    [Fixer("Automatic updates", Description = "Checks whether automatic updates should be fixed by ensuring the latest version of the update mechanism")]
    public class SquirrelFixer : FixerBase
    {
        #region Constants
        private static readonly ILog Log = LogManager.GetLogger(typeof(SquirrelFixer));
        #endregion

        #region Fields
        private readonly IFileService _fileService;

        private readonly string _temporarySquirrelPath;
        private readonly string _correctSquirrelVersion;
        #endregion

        #region Constructors
        public SquirrelFixer(ITempFileService tempFileService, IFileService fileService)
        {
            Argument.IsNotNull(() => tempFileService);
            Argument.IsNotNull(() => fileService);

            _fileService = fileService;

            // The relative name places the file inside a squirrel subfolder of the temp directory,
            // and TempFileService creates that folder before returning the path.
            _temporarySquirrelPath = tempFileService.GetTempFileName("squirrel\\update.exe");

            // The stream is disposed before the version is read, so the extracted file is written
            // and closed by the time FileVersionInfo opens it.
            using (var stream = _fileService.Create(_temporarySquirrelPath))
            {
                Log.Debug($"Extracting latest Squirrel to '{_temporarySquirrelPath}'");
                ResourceHelper.ExtractEmbeddedResource(AssemblyHelper.GetEntryAssembly(), "Resources.Files.Squirrel.Update.exe", stream);
            }

            _correctSquirrelVersion = GetSquirrelVersion(_temporarySquirrelPath);
        }
        #endregion

        #region Methods
        public override bool CanFix(Product product)
        {
            foreach (var releaseChannel in product.Channels)
            {
                if (releaseChannel.InstallationType == InstallationType.Squirrel)
                {
                    return true;
                }
            }

            return false;
        }

        public async override Task<IValidationContext> ValidateAsync(Product product)
        {
            var validationContext = new ValidationContext();

            foreach (var releaseChannel in product.Channels)
            {
                if (releaseChannel.InstallationType == InstallationType.Squirrel)
                {
                    var paths = UpdateHelper.GetUpdateSystemPaths(releaseChannel);

                    var anyFound = false;
                    foreach (var path in paths)
                    {
                        if (_fileService.Exists(path))
                        {
                            anyFound = true;

                            var fileInfo = new FileInfo(path);
                            // Files under 100 bytes count as corrupted and get no version check.
                            // Versions are compared as plain file-version strings, so a null
                            // version on one side counts as a mismatch and null on both sides
                            // counts as equal.
                            if (fileInfo.Length < 100)
                            {
                                validationContext.Add(BusinessRuleValidationResult.CreateError($"Update system for '{releaseChannel.Channel}' is corrupted"));
                            }
                            else
                            {
                                var version = GetSquirrelVersion(path);
                                if (!string.Equals(version, _correctSquirrelVersion))
                                {
                                    validationContext.Add(BusinessRuleValidationResult.CreateError($"Update system for '{releaseChannel.Channel}' is out of date, need to update from '{version}' => '{_correctSquirrelVersion}'"));
                                }
                            }
                        }
                    }

                    // A channel is reported missing only when none of its update paths exists; if
                    // some exist, the channel is judged by those alone.
                    if (!anyFound)
                    {
                        validationContext.Add(BusinessRuleValidationResult.CreateError($"Update system for '{releaseChannel.Channel}' is missing"));
                    }
                }
            }

            return validationContext;
        }

        public async override Task<FixerResult> FixAsync(Product product)
        {
            foreach (var releaseChannel in product.Channels)
            {
                if (releaseChannel.InstallationType != InstallationType.Squirrel)
                {
                    continue;
                }

                var paths = UpdateHelper.GetUpdateSystemPaths(releaseChannel);

                Log.Debug($"Overwriting '{string.Join(", ", paths)}' with latest version of Squirrel");

                foreach (var file in paths)
                {
                    // Every update path is overwritten, whether or not validation flagged it, and
                    // the result never asks for a restart.
                    _fileService.Copy(_temporarySquirrelPath, file, true);
                }
            }

            return new FixerResult(false);
        }

        /// <summary>
        /// FileVersion is null for a file without a version resource.
        /// </summary>
        private string GetSquirrelVersion(string path)
        {
            var info = FileVersionInfo.GetVersionInfo(path);
            return info?.FileVersion;
        }
        #endregion
    }
}
