/*
 * Base class for settings that only take effect after a restart. The first change applied in a run
 * asks the user whether to restart now. If the answer is Yes, the restart is queued on the
 * dispatcher. Later changes of the same key in that run are only logged.
 */
namespace Brireren.Configuration
{
    using System.Threading.Tasks;
    using Catel;
    using Catel.Configuration;
    using Catel.Logging;
    using Catel.Services;
    using Brireren.Services;
    using Orchestra.Configuration;

    public abstract class RestartRequiredConfigurationSynchronizerBase<T> : ConfigurationSynchronizerBase<T>
    {
        #region Fields
        private static readonly ILog Log = LogManager.GetLogger(typeof(RestartRequiredConfigurationSynchronizerBase<>));

        private readonly IMessageService _messageService;
        private readonly IRestartApplicationService _restartApplicationService;
        private readonly IDispatcherService _dispatcherService;

        /// <summary>
        /// Never reset, so after the user answers No, further changes during this run show no
        /// dialog.
        /// </summary>
        private bool _shownWarning;
        #endregion

        #region Constructors
        protected RestartRequiredConfigurationSynchronizerBase(string key, T defaultValue, IConfigurationService configurationService, IMessageService messageService,
            IRestartApplicationService restartApplicationService, IDispatcherService dispatcherService)
            : base(key, defaultValue, configurationService)
        {
            Argument.IsNotNull(() => messageService);
            Argument.IsNotNull(() => restartApplicationService);
            Argument.IsNotNull(() => dispatcherService);

            _messageService = messageService;
            _restartApplicationService = restartApplicationService;
            _dispatcherService = dispatcherService;
        }
        #endregion

        #region Methods
        protected override string GetStatus(T value)
        {
            // Returns null, so derived settings produce no status text.
            return null;
        }

        protected override async Task ApplyConfigurationAsync(T value)
        {
            if (_shownWarning)
            {
                Log.Debug("Because configuration key '{0}' has been changed, a restart is required. However, a message has already been shown to the user, ignoring this one", Key);
                return;
            }

            // Set before the dialog is awaited, so a second change that arrives while the dialog
            // is open is also ignored.
            _shownWarning = true;
            Log.Info("Configuration key '{0}' has changed, showing the user that a restart is required", Key);

            // ConfigureAwait(false) lets the code after the dialog run off the UI thread, which is
            // why the restart is sent through the dispatcher service.
            var result = await _messageService.ShowAsync("The configuration changes require restarting the application. Do you want to restart now?",
                "Restart required", MessageButton.YesNo).ConfigureAwait(false);
            if (result == MessageResult.Yes)
            {
                // In some cases the mouse could still be down, ensure a restart only happens
                // when the mouse is up again
                _dispatcherService.InvokeTaskAsync(async () =>
                {
                    // The task returned by InvokeTaskAsync is not awaited, so
                    // ApplyConfigurationAsync completes without waiting for the restart.
                    await _restartApplicationService.RestartAsync();
                });
            }
        }
        #endregion
    }
}
