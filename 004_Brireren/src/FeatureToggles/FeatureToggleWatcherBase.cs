/*
 * Listens to the feature toggle service and, when a toggle that a subclass marks as needing a
 * restart changes, asks the user once per toggle name whether to restart now. The subscription is
 * made in the constructor and is never removed. Subclasses supply only the RequiresRestart
 * decision. The prompt is queued on the UI dispatcher, and a Yes answer calls the restart service.
 */
using Catel;

namespace Brireren.FeatureToggles
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Catel.Logging;
    using Catel.Services;
    using Brireren.Services;
    using Orc.FeatureToggles;

    public abstract class FeatureToggleWatcherBase
    {
        #region Fields
        private static readonly ILog Log = LogManager.GetLogger(typeof(FeatureToggleWatcherBase));

        private readonly IFeatureToggleService _featureToggleService;
        private readonly IMessageService _messageService;
        private readonly IDispatcherService _dispatcherService;
        private readonly IRestartApplicationService _restartApplicationService;

        /// <summary>
        /// Names of toggles already prompted for, compared ignoring case, so "X" and "x" count as
        /// one. Entries are never removed, so each toggle prompts at most once for the life of the
        /// watcher, even if the user answered No.
        /// </summary>
        private readonly HashSet<string> _shownWarningPerToggle = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        #endregion

        #region Constructors
        protected FeatureToggleWatcherBase(IFeatureToggleService featureToggleService, IMessageService messageService, 
            IDispatcherService dispatcherService, IRestartApplicationService restartApplicationService)
        {
            Argument.IsNotNull(() => featureToggleService);
            Argument.IsNotNull(() => messageService);
            Argument.IsNotNull(() => dispatcherService);
            Argument.IsNotNull(() => restartApplicationService);

            _featureToggleService = featureToggleService;
            _messageService = messageService;
            _dispatcherService = dispatcherService;
            _restartApplicationService = restartApplicationService;

            _featureToggleService.Toggled += OnFeatureToggleServiceToggled;
        }
        #endregion

        #region Protected methods
        /// <summary>
        /// Decides per toggle whether a change needs a restart; returning false means no prompt at
        /// all.
        /// </summary>
        protected abstract bool RequiresRestart(FeatureToggle toggle);
        #endregion

        #region Methods
        /// <summary>
        /// This is async void because it is an event handler, so the toggle event does not wait for
        /// the prompt.
        /// </summary>
        private async void OnFeatureToggleServiceToggled(object? sender, ToggledEventArgs e)
        {
            if (RequiresRestart(e.Toggle))
            {
                await ShowRestartAppWarningAsync(e.Toggle);
            }
        }

        private async Task ShowRestartAppWarningAsync(FeatureToggle toggle)
        {
            if (_shownWarningPerToggle.Contains(toggle.Name))
            {
                Log.Debug($"Because feature toggle '{toggle.Name}' has been changed, a restart is required. However, a message has already been shown to the user, ignoring this one");
                return;
            }

            // The name is recorded before the prompt is shown, so a second change that arrives
            // while the message is still open is ignored.
            _shownWarningPerToggle.Add(toggle.Name);

            Log.Info($"Feature toggle '{toggle.Name}' has changed, showing the user that a restart is required");

            // BeginInvoke queues the work on the UI thread and does not wait for it, so this
            // method returns as soon as the work is queued.
            _dispatcherService.BeginInvoke(async () =>
            {
                // Await for a short time to let the feature toggle settings set their value first
                await Task.Delay(50);

                var result = await _messageService.ShowAsync("The feature toggle changes require restarting the application. Do you want to restart now?", 
                   "Restart required", MessageButton.YesNo);

                // Any answer other than Yes leaves the app running, and the toggle stays recorded,
                // so it gets no further prompt.
                if (result == MessageResult.Yes)
                {
                    await _restartApplicationService.RestartAsync();
                }
            }, true);
        }
        #endregion
    }
}
