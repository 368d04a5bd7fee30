/*
 * Starts an update check when the update channel or the check-for-updates switch changes. It does
 * not derive from the synchronizer base. Instead it listens to every configuration change and
 * compares the update service's current channel name and CheckForUpdates flag against a stored
 * snapshot. When either differs and checks are enabled, it runs the "Application.CheckForUpdates"
 * command.
 */
namespace Brireren.Configuration
{
    using System;
    using Catel;
    using Catel.Configuration;
    using Catel.Logging;
    using Catel.MVVM;
    using Orc.Squirrel;

    public class CheckForUpdatesConfigurationSynchronizer
    {
        #region Fields
        private static readonly ILog Log = LogManager.GetLogger(typeof(CheckForUpdatesConfigurationSynchronizer));

        private readonly IUpdateService _updateService;
        private readonly ICommandManager _commandManager;

        /// <summary>
        /// The last seen channel name and flag, compared on every configuration change to detect
        /// changes that affect updates.
        /// </summary>
        private string _lastKnownChannel;
        private bool _lastKnownCheckForUpdates;

        /// <summary>
        /// Guards against reentry, so configuration changes raised while the command executes are
        /// ignored. The snapshot is not refreshed for those ignored changes.
        /// </summary>
        private bool _checkingForUpdates;
        #endregion

        #region Constructors
        public CheckForUpdatesConfigurationSynchronizer(IConfigurationService configurationService, IUpdateService updateService, ICommandManager commandManager)
        {
            Argument.IsNotNull(() => configurationService);
            Argument.IsNotNull(() => updateService);
            Argument.IsNotNull(() => commandManager);

            _updateService = updateService;
            _commandManager = commandManager;

            configurationService.ConfigurationChanged += OnConfigurationChanged;

            // The snapshot is taken at construction, so a change triggers a check only if the
            // update settings differ from their values at that point.
            StoreUpdateInfo();
        }
        #endregion

        #region Methods
        private void OnConfigurationChanged(object sender, ConfigurationChangedEventArgs e)
        {
            var currentChannel = _updateService.CurrentChannel;
            // A missing channel compares as a null name; changes to unrelated keys end here.
            if (_lastKnownChannel == currentChannel?.Name && _lastKnownCheckForUpdates == _updateService.CheckForUpdates)
            {
                // No need to check for updates, no changes
                return;
            }

            if (_checkingForUpdates)
            {
                // Currently checking for updates, ignore
                return;
            }

            // Stored before the flag test, so turning updates off also updates the snapshot and
            // does not trigger a check on the next change.
            StoreUpdateInfo();

            if (!_updateService.CheckForUpdates)
            {
                // No need to check
                return;
            }

            try
            {
                Log.Info("Update channel has been changed to '{0}', checking for updates now", ObjectToStringHelper.ToString(currentChannel));

                _checkingForUpdates = true;
                // The guard stays set until ExecuteCommand returns, and the finally block clears
                // it.
                _commandManager.ExecuteCommand("Application.CheckForUpdates");
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so the configuration change event is not
                // disturbed.
                Log.Warning(ex, "An error occurred while checking for updates");
            }
            finally
            {
                _checkingForUpdates = false;
            }
        }

        private void StoreUpdateInfo()
        {
            _lastKnownChannel = _updateService.CurrentChannel?.Name;
            _lastKnownCheckForUpdates = _updateService.CheckForUpdates;
        }

        #endregion
    }
}
