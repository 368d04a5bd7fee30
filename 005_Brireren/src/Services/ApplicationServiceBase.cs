/*
 * Base class for services that find and start one companion application identified by an
 * abbreviation. FindApplication picks the first app detector whose abbreviation matches, ignoring
 * case, and caches the application that detector reports. RunApplication then starts that
 * application from the requested deployment channel, or from the highest channel when the
 * requested one is missing. Every call to FindApplication is timed and reported through
 * MethodTimeLogger.
 */
namespace Brireren.Services
{
    using Catel;
    using Catel.Logging;
    using Catel.Reflection;
    using Catel.Services;
    using System;
    using System.Diagnostics;
    using System.Linq;

    public abstract class ApplicationServiceBase
    {
        #region Constants and static fields
        private static readonly ILog Log = LogManager.GetLogger(typeof (ApplicationServiceBase));
        #endregion

        #region Fields
        /// <summary>
        /// Compared with each detector's Abbreviation to choose which application this service
        /// handles.
        /// </summary>
        private readonly string _abbreviation;

        private readonly IAppDetectorService _appDetectorService;

        private readonly IProcessService _processService;

        /// <summary>
        /// Cached after the first successful lookup. A null result is not kept, so the search
        /// repeats on each call.
        /// </summary>
        private Application _application;
        #endregion

        #region Constructors
        protected ApplicationServiceBase(string abbreviation, IAppDetectorService appDetectorService, IProcessService processService)
        {
            Argument.IsNotNullOrWhitespace(() => abbreviation);
            Argument.IsNotNull(() => appDetectorService);
            Argument.IsNotNull(() => processService);

            _abbreviation = abbreviation;
            _appDetectorService = appDetectorService;
            _processService = processService;
        }
        #endregion

        #region Methods
        protected virtual Application FindApplication()
        {
            var stopWatch = Stopwatch.StartNew();

            try
            {
                if (_application != null)
                {
                    return _application;
                }

                var appDetector = _appDetectorService.GetAvailableAppDetectors()
                    .Where(appDetector => string.Equals(appDetector.Abbreviation, _abbreviation, StringComparison.OrdinalIgnoreCase))
                    .FirstOrDefault();

                if (appDetector != null)
                {
                    _application = appDetector.FindApplication();
                }

                return _application;
            }
            finally
            {
                // Timing is logged in finally, so cache hits and failed lookups are recorded too.
                stopWatch.Stop();

                string parameters = null;

                MethodTimeLogger.Log(GetType().GetMethodEx(nameof(FindApplication), Type.EmptyTypes), stopWatch.ElapsedMilliseconds, parameters);
            }
        }

        protected virtual bool RunApplication(DeploymentChannel preferredDeploymentChannel, string parameters)
        {
            var application = FindApplication();
            // Fails early, with an error logged, when no application was found or it is not
            // installed.
            if (application is null || !application.IsInstalled)
            {
                Log.Error("Failed to open application, cannot find any installations");
                return false;
            }

            ApplicationChannel applicationChannel = application.Channels
                .FirstOrDefault(x => x.DeploymentChannel == preferredDeploymentChannel);

            // When the preferred channel is missing, ordering by DeploymentChannel in descending
            // order picks the channel with the highest value.
            if (applicationChannel is null)
            {
                // Fallback, just take the last channel by deployment
                applicationChannel = application.Channels.OrderByDescending(x => x.DeploymentChannel).FirstOrDefault();
            }

            Log.Info("Opening '{0}' with parameters '{1}'", applicationChannel, parameters);
            // The process starts from the chosen channel's path with the given parameters, and
            // true is returned once the start call returns.
            _processService.StartProcess(applicationChannel.Path, parameters);

            return true;
        }
        #endregion
    }
}
