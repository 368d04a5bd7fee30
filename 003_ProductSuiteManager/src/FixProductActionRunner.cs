/*
 * Runs a fix action: unless it is a dry run, the fixer service fixes the release channel's
 * product. A two-second wait follows before completion is logged. Downloading uses the base
 * behaviour.
 */
using System.Threading.Tasks;
using Catel;
using Catel.Logging;
using Catel.Services;

namespace ProductSuiteManager
{
    using System;
    using ProductSuiteManager.Services;

    public class FixProductActionRunner : ActionRunnerBase<FixProductAction>
    {
        #region Constants
        private static readonly ILog Log = LogManager.GetLogger(typeof(FixProductActionRunner));
        #endregion

        #region Fields
        private readonly IFixerService _fixerService;
        #endregion

        #region Constructors
        public FixProductActionRunner(IDownloadService downloadService, IProcessService processService, IFixerService fixerService)
            : base(downloadService, processService)
        {
            Argument.IsNotNull(() => fixerService);

            _fixerService = fixerService;
        }
        #endregion

        #region Methods
        protected override async Task ExecuteActionAsync(FixProductAction productAction, bool isDryRun)
        {
            Log.Info($"Fixing '{productAction.ReleaseChannel}'");

            if (!isDryRun)
            {
                // Skipped entirely in a dry run; only the logging and the wait below happen then.
                await _fixerService.FixAsync(productAction.ReleaseChannel.Product);
            }

            // This wait runs in dry runs as well as real ones.
            await Task.Delay(TimeSpan.FromSeconds(2));

            Log.Info($"Fixed '{productAction.ReleaseChannel}'");
        }
        #endregion
    }
}
