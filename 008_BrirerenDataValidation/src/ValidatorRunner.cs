/*
 * Reads a VXML scheme from a path or a stream, upgrades it if needed, and parses it with XAML into
 * a new Validator for each run. Each run first checks the licence, then initializes and
 * scheme-checks the parsed validator. Data is validated only when the scheme has no errors. Scheme
 * parse failures become error results, while any other exception is logged and rethrown to the
 * caller.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Portable.Xaml;
using System.Xml;
using Catel;
using Catel.Data;
using Catel.IoC;
using Catel.Logging;
using Brireren.DataValidation.Services;

namespace Brireren.DataValidation
{
    public class ValidatorRunner
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof (ValidatorRunner));

        private readonly IFileUpgradeService _fileUpgradeService;

        private readonly string _vxmlPath;
        private readonly Stream _vxmlStream;
        private string _vxmlStreamContent;
        private readonly IServiceLocator _serviceLocator;

        /// <summary>
        /// Scheme loaded from a file path; the path is read again on every run.
        /// </summary>
        public ValidatorRunner(string vxmlPath, IFileUpgradeService fileUpgradeService, IServiceLocator serviceLocator = null)
            : this(fileUpgradeService, serviceLocator)
        {
            _vxmlPath = vxmlPath;
        }

        /// <summary>
        /// Scheme read from a stream. The stream is read to its end at the start of the first run and
        /// its text is kept for later runs.
        /// </summary>
        public ValidatorRunner(Stream vxmlStream, IFileUpgradeService fileUpgradeService, IServiceLocator serviceLocator = null)
            : this(fileUpgradeService, serviceLocator)
        {
            _vxmlStream = vxmlStream;
        }

        /// <summary>
        /// Requires an upgrade service. Without a service locator, Catel's default locator is used
        /// to resolve the data source factories.
        /// </summary>
        private ValidatorRunner(IFileUpgradeService fileUpgradeService, IServiceLocator serviceLocator = null)
        {
            Argument.IsNotNull(() => fileUpgradeService);

            _fileUpgradeService = fileUpgradeService;
            _serviceLocator = serviceLocator ?? ServiceLocator.Default;
        }

        /// <summary>
        /// The licence check runs before anything is read, and its outcome decides whether
        /// validation goes ahead.
        /// </summary>
        public async Task<IValidationContext> ValidateAsync(string source)
        {
            await LicenseHelper.CheckLicenseAsync();

            var validationContext = await ValidateCoreAsync(source);

            return validationContext;
        }

        /// <summary>
        /// All results are merged into one context. Scheme errors return early, so the data source
        /// is never opened for a broken scheme.
        /// </summary>
        private async Task<IValidationContext> ValidateCoreAsync(string source)
        {
            var validationContext = new ValidationContext();

            try
            {
                var validator = CreateDataValidator();

                await validator.InitializeSchemeAsync(validationContext);
                var schemeValidationContext = await validator.ValidateSchemeAsync();
                validationContext.SynchronizeWithContext(schemeValidationContext);
                if (validationContext.HasErrors)
                {
                    return validationContext;
                }

                var dataValidationContext = await validator.ValidateAsync(source);
                validationContext.SynchronizeWithContext(dataValidationContext);
            }
            catch (XamlException ex)
            {
                Log.Error("Fatal error in VXML scheme: {0}", ex.Message);
                validationContext.Add(BusinessRuleValidationResult.CreateError(ex.Message));
            }
            catch (XmlException ex)
            {
                Log.Error("Fatal error in VXML scheme: {0}", ex.Message);
                validationContext.Add(BusinessRuleValidationResult.CreateError(ex.Message));
            }
            catch (Exception ex)
            {
                Log.Error(ex, $"Failed to validate '{source}'");
                throw;
            }
            return validationContext;
        }

        /// <summary>
        /// The path wins when it is set; otherwise the stream is used. The upgrade runs on the raw
        /// text, before parsing. The parsed validator receives the locator that LoadData uses to
        /// find data source factories.
        /// </summary>
        private Validator CreateDataValidator()
        {
            var content = string.Empty;
            if (string.IsNullOrWhiteSpace(_vxmlPath))
            {
                Log.Info("Loading vxml validation scheme from stream");

                if (_vxmlStreamContent == null)
                {
                    var streamReader = new StreamReader(_vxmlStream);
                    _vxmlStreamContent = streamReader.ReadToEnd();
                }

                content = _vxmlStreamContent;
            }
            else
            {
                Log.Info("Loading vxml validation scheme from {0}", _vxmlPath);
                content = File.ReadAllText(_vxmlPath);
            }

            if (_fileUpgradeService != null && _fileUpgradeService.IsUpgradeRequired(content))
            {
                content = _fileUpgradeService.Upgrade(content);
            }

            var result = (Validator)XamlServices.Parse(content);
            result.ServiceLocator = _serviceLocator;

            Log.Info($"Vxml validation scheme loaded successfully{Environment.NewLine}");
            return result;
        }
    }
}
