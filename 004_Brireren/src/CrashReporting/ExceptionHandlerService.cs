/*
 * Sends unhandled exceptions and Error-level log messages to Sentry whenever the crash reporting
 * mode is not Disabled. Both entry points build a SentryEvent, attach the newest in-memory log lines
 * through AddLoggingAsync, and pass the event to SubmitAsync. On first use, SubmitAsync builds the
 * Sentry client and collects tags from every crash reporting provider. The client and the tags are
 * shared state: a mode change clears both, so the next submission rebuilds them. Exception reports
 * wait for delivery; logged errors do not.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Catel;
using Catel.Logging;
using Catel.Reflection;
using Catel.Threading;
using Sentry;

namespace Brireren.CrashReporting
{
    public class ExceptionHandlerService : IExceptionHandlerService
    {
        #region Constants
        /// <summary>
        /// How many of the newest log lines are attached to an exception report; LogLinesForErrors
        /// does the same for logged errors.
        /// </summary>
        private const int LogLinesForExceptions = 50;
        private const int LogLinesForErrors = 50;
        #endregion

        #region Fields
        private static readonly ILog Log = LogManager.GetLogger(typeof(ExceptionHandlerService));

        private readonly ApplicationInfo _applicationInfo;
        private readonly Catel.IoC.ITypeFactory _typeFactory;
        private readonly ICrashReportingModeService _crashReportingModeService;

        /// <summary>
        /// Built lazily by InitializeSentryClientAsync; null means not built yet, not configured,
        /// or reset by a mode change.
        /// </summary>
        private ISentryClient? _sentryClient;

        /// <summary>
        /// Tags gathered from providers and stamped on every event; every read and write goes
        /// through lock (_tags).
        /// </summary>
        private readonly Dictionary<string, string> _tags = new();
        #endregion

        #region Constructors
        public ExceptionHandlerService(ApplicationInfo applicationInfo, Catel.IoC.ITypeFactory typeFactory, ICrashReportingModeService crashReportingModeService)
        {
            Argument.IsNotNull(() => applicationInfo);
            Argument.IsNotNull(() => typeFactory);
            Argument.IsNotNull(() => crashReportingModeService);

            _applicationInfo = applicationInfo;
            _typeFactory = typeFactory;
            _crashReportingModeService = crashReportingModeService;

            _crashReportingModeService.ModeChanged += OnCrashReportingModeModeChanged;

          
            // Every message logged anywhere in the app reaches OnLogManagerLogMessage, which keeps
            // only Error events.
            LogManager.LogMessage += OnLogManagerLogMessage;
        }
        #endregion

        #region Properties
        public bool IsEnabled => _crashReportingModeService.Mode != CrashReportingMode.Disabled;
        #endregion

        public async Task HandleExceptionAsync(Exception exception)
        {
            if (!IsEnabled)
            {
                return;
            }

            // Prevent cancellations
            if (exception is OperationCanceledException)
            {
                return;
            }

            var sentryEvent = new SentryEvent(exception);

            await AddLoggingAsync(sentryEvent, LogLinesForExceptions);

            // Flushing makes this call wait up to 15 seconds for the event to be sent before it
            // returns.
            await SubmitAsync(sentryEvent, true);
        }

        #region Methods
        /// <summary>
        /// Returns the cached client or builds it once. While disabled or while no DSN is set it
        /// returns null and caches nothing, so the next submission tries again.
        /// </summary>
        private async Task<ISentryClient?> InitializeSentryClientAsync()
        {
            if (!IsEnabled)
            {
                return null;
            }

            if (_sentryClient is null)
            {
                var dsn = _applicationInfo.CrashReporting.ApiKey;
                if (string.IsNullOrWhiteSpace(dsn))
                {
                    Log.Warning("Crash reporting is not yet configured");
                    return null;
                }

                var assembly = AssemblyHelper.GetEntryAssembly();

                // The deployment type comes from the version text, with beta checked first:
                // 2.1.0-beta0003 gives beta, 2.1.0-unstable0012 gives alpha, 2.1.0 gives stable,
                // and text holding both beta and alpha gives beta.
                var version = assembly.InformationalVersion() ?? assembly.Version();
                var deploymentType = "stable";

                if (version.ContainsIgnoreCase("beta"))
                {
                    deploymentType = "beta";
                }
                else if (version.ContainsIgnoreCase("alpha") || version.ContainsIgnoreCase("unstable"))
                {
                    deploymentType = "alpha";
                }

                var sentryOptions = new SentryOptions
                {
                    Dsn = dsn,
                    Environment = deploymentType,
                    RequestBodyCompressionLevel = System.IO.Compression.CompressionLevel.Fastest,
                    Release = version,
                    ReportAssembliesMode = ReportAssembliesMode.InformationalVersion,
                };

                var sentryClient = new SentryClient(sentryOptions);

                Log.Debug("Searching for providers");

                var context = new CrashReportingContext(_crashReportingModeService.Mode);
                // Every type implementing ICrashReportingProvider is created through the type
                // factory and asked for tags; a provider that throws is logged and skipped, so the
                // others still contribute.
                var providerTypes = TypeCache.GetTypesImplementingInterface(typeof(ICrashReportingProvider));
                foreach (var providerType in providerTypes)
                {
                    try
                    {
                        Log.Debug($"Instantiating provider '{providerType}'");
                        var provider = _typeFactory.CreateInstance(providerType) as ICrashReportingProvider;
                        if (provider is not null)
                        {
                            var providedTags = await TaskHelper.Run(() => provider.ProvideAsync(context), true);
                            lock (_tags)
                            {
                                foreach (var providedTag in providedTags)
                                {
                                    // Blank keys and values are dropped, and a key given by
                                    // several providers keeps the value from the last one run.
                                    if (string.IsNullOrWhiteSpace(providedTag.Key) || string.IsNullOrWhiteSpace(providedTag.Value))
                                    {
                                        continue;
                                    }

                                    _tags[providedTag.Key] = providedTag.Value;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Warning(ex, $"Failed to get information from provider '{providerType}'");
                    }
                }

                // Cached only after all providers have run, so a non-null client means the tags
                // are in place.
                _sentryClient = sentryClient;
            }

            return _sentryClient;
        }

        private async void OnLogManagerLogMessage(object? sender, LogMessageEventArgs e)
        {
            if (!IsEnabled)
            {
                return;
            }

            // Only Error passes, so this class's own Debug, Info and Warning messages never feed
            // back into it.
            if (e.LogEvent != LogEvent.Error)
            {
                return;
            }


            // Logged errors carry only the message text, with no exception or stack trace.
            var sentryEvent = new SentryEvent
            {
                Message = e.Message,
                Level = SentryLevel.Error,
            };

            await AddLoggingAsync(sentryEvent, LogLinesForErrors);

            await SubmitAsync(sentryEvent);
        }

        private void OnCrashReportingModeModeChanged(object? sender, CrashReportingModeEventArgs e)
        {
            Log.Debug("Crash reporting mode has changed, resetting Sentry client to respect new settings");

            // Dropping the client and the tags makes the next SubmitAsync rebuild both, with the
            // new mode in the provider context.
            _sentryClient = null;

            lock (_tags)
            {
                _tags.Clear();
            }
        }

        private async Task AddLoggingAsync(SentryEvent sentryEvent, int count)
        {
            // Log lines come only from a registered RollingInMemoryLogListener; without one, the
            // event gets no log extra.
            var logManager = LogManager.GetListeners().FirstOrDefault(x => x is RollingInMemoryLogListener) as RollingInMemoryLogListener;
            if (logManager is not null)
            {
                await LogManager.FlushAllAsync();

                // Reverse then Take keeps the newest entries, newest first: with 120 entries and a
                // count of 50, entries 120 down to 71 are sent.
                var logEntries = logManager.GetLogEntries().Reverse().Take(count).ToList();
                var log = logEntries.Select(x => $"[{x.Time}] [{x.LogEvent}] [{x.Log.TargetType.FullName}] {x.Message}");
                sentryEvent.SetExtra("logEntries", log);
            }
        }

        private async Task SubmitAsync(SentryEvent sentryEvent, bool flush = false)
        {
            // Checked again because the mode may have been switched off after the event was built.
            if (!IsEnabled)
            {
                return;
            }

            if (System.Diagnostics.Debugger.IsAttached)
            {
                Log.Info("Not submitting error report, debugger is attached");
                return;
            }

            var client = await InitializeSentryClientAsync();
            if (client is null)
            {
                return;
            }

            // Tags are copied under the lock so that a concurrent mode change cannot clear the
            // dictionary mid-loop.
            lock (_tags)
            {
                foreach (var tag in _tags)
                {
                    sentryEvent.SetTag(tag.Key, tag.Value);
                }
            }

            client.CaptureEvent(sentryEvent, null);

            if (flush)
            {
                await client.FlushAsync(TimeSpan.FromSeconds(15));
            }
        }
        #endregion
    }
}
