/*
 * Validates a project data folder against a validation scheme and returns the findings as a Catel
 * validation context. The scheme is the first .vxml file directly inside the folder; failing that,
 * it is an embedded resource of the entry assembly that the caller names. When there is neither a
 * scheme nor a usable folder, an empty context comes back, which holds no errors.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Catel;
using Catel.Data;
using Catel.Logging;
using Catel.Reflection;
using Brireren.DataValidation;
using Brireren.DataValidation.Services;
using Orc.FileSystem;

namespace Brireren.Services
{
    public class DataValidationService : IDataValidationService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(DataValidationService));

        private readonly IDirectoryService _directoryService;

        public DataValidationService(IDirectoryService directoryService)
        {
            Argument.IsNotNull(() => directoryService);

            _directoryService = directoryService;
        }

        public Task<IValidationContext> ValidateAsync(string directory)
        {
            return ValidateAsync(directory, null);
        }

        public virtual async Task<IValidationContext> ValidateAsync(string directory, string fallbackResourceName)
        {
            // A path that is not an existing folder is treated as a file path and its folder is
            // used instead, so a project file path also works.
            if (!_directoryService.Exists(directory))
            {
                directory = Path.GetDirectoryName(directory);
            }

            // The context is created before the folder checks so that every early return still
            // hands back an empty, non-null context.
            var validationContext = new ValidationContext();

            if (string.IsNullOrWhiteSpace(directory))
            {
                return validationContext;
            }

            if (!_directoryService.Exists(directory))
            {
                return validationContext;
            }

            try
            {
                Log.Debug("Searching for validation file");

                ValidatorRunner validator = null;

                // Only the top level is searched and the first match wins, so when there are
                // several .vxml files the choice follows the order GetFiles returns.
                var dataValidationFile = _directoryService.GetFiles(directory, "*.vxml", SearchOption.TopDirectoryOnly).FirstOrDefault();
                if (!string.IsNullOrWhiteSpace(dataValidationFile))
                {
                    Log.Info("Validating project data using validation scheme '{0}'", dataValidationFile);
                    validator = new ValidatorRunner(dataValidationFile, new FileUpgradeService(), null);
                }
                else if (!string.IsNullOrWhiteSpace(fallbackResourceName))
                {
                    Log.Info($"No validation scheme is specified, extracting from '{fallbackResourceName}'");
                    var entryAssembly = AssemblyHelper.GetEntryAssembly();
                    var stream = entryAssembly.GetManifestResourceStream(fallbackResourceName);
                    validator = new ValidatorRunner(stream, new FileUpgradeService(), null);
                }
                else
                {
                    Log.Info($"No data validation file or resource has been specified, skipping validation");
                }

                if (validator is null)
                {
                    return validationContext;
                }

                var result = await validator.ValidateAsync(directory);

                // Errors and warnings are logged along with the full result before the result is
                // copied into the returned context.
                if (result.HasErrors || result.HasWarnings)
                {
                    Log.Error("Found {0} errors, {1} warnings: \n\n{2}", result.GetErrorCount(), result.GetWarningCount(), result);
                }

                validationContext.SynchronizeWithContext(result, true);
            }
            catch (Exception ex)
            {
                // Any failure while reading the scheme or validating becomes one generic error in
                // the context instead of being thrown to the caller.
                Log.Error(ex, "An exception occurred while validating");

                validationContext.Add(BusinessRuleValidationResult.CreateError("An error occurred during the validation, please check the logs and contact support"));
            }

            return validationContext;
        }

    }
}
