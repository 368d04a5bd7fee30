/*
 * Shows the state of automatic updates and of an install in progress, and offers a restart once an
 * update is ready. InitializeAsync subscribes to configuration changes and to the update service's
 * installing, progress and installed events; CloseAsync removes the same handlers. The install
 * events set IsUpdatedInstalling, IsUpdatedInstalled and Progress, then UpdateStatus rebuilds the
 * Status text and shows or hides callouts based on those flags. Configuration changes whose key
 * contains "Updates" rebuild the text saying whether updates are enabled and for which channel.
 */
namespace Brireren.ViewModels
{
    using System;
    using System.Threading.Tasks;
    using Catel;
    using Catel.Configuration;
    using Catel.Data;
    using Catel.MVVM;
    using Catel.Services;
    using Brireren.Services;
    using Orc.Controls;
    using Orc.Squirrel;
    using Orchestra.Services;

    public class SquirrelStatusViewModel : ViewModelBase
    {
        #region Fields
        private readonly IConfigurationService _configurationService;
        private readonly IUpdateService _updateService;
        private readonly IRestartApplicationService _restartApplicationService;
        private readonly IMessageService _messageService;
        private readonly IAboutInfoService _aboutInfoService;
        private readonly ICalloutManager _calloutManager;
        #endregion

        #region Constructors
        public SquirrelStatusViewModel(IConfigurationService configurationService, IUpdateService updateService, IRestartApplicationService restartApplicationService,
            IMessageService messageService, IAboutInfoService aboutInfoService, ICalloutManager calloutManager)
        {
            Argument.IsNotNull(nameof(configurationService), configurationService);
            Argument.IsNotNull(nameof(updateService), updateService);
            Argument.IsNotNull(nameof(restartApplicationService), restartApplicationService);
            Argument.IsNotNull(nameof(messageService), messageService);
            Argument.IsNotNull(nameof(aboutInfoService), aboutInfoService);
            Argument.IsNotNull(nameof(calloutManager), calloutManager);

            _configurationService = configurationService;
            _updateService = updateService;
            _restartApplicationService = restartApplicationService;
            _messageService = messageService;
            _aboutInfoService = aboutInfoService;
            _calloutManager = calloutManager;

            RestartApplication = new TaskCommand(OnRestartApplicationExecuteAsync);
        }
        #endregion

        #region Properties
        public string ReceivingAutomaticUpdates
        {
            get { return GetValue<string>(ReceivingAutomaticUpdatesProperty); }
            private set { SetValue(ReceivingAutomaticUpdatesProperty, value); }
        }

        public bool IsUpdatedInstalling
        {
            get { return GetValue<bool>(IsUpdatedInstallingProperty); }
            private set { SetValue(IsUpdatedInstallingProperty, value); }
        }

        public bool IsUpdatedInstalled
        {
            get { return GetValue<bool>(IsUpdatedInstalledProperty); }
            private set { SetValue(IsUpdatedInstalledProperty, value); }
        }

        /// <summary>
        /// Progress is reset to 0 when an install starts, taken from each progress event, and set
        /// to 100 when the install ends.
        /// </summary>
        public int Progress
        {
            get { return GetValue<int>(ProgressProperty); }
            set { SetValue(ProgressProperty, value); }
        }

        public string Version
        {
            get { return GetValue<string>(VersionProperty); }
            private set { SetValue(VersionProperty, value); }
        }

        public string ChannelDescription
        {
            get { return GetValue<string>(ChannelDescriptionProperty); }
            private set { SetValue(ChannelDescriptionProperty, value); }
        }

        public string Status
        {
            get { return GetValue<string>(StatusProperty); }
            private set { SetValue(StatusProperty, value); }
        }

        public TaskCommand RestartApplication { get; private set; }
        #endregion

        #region Methods
        private async Task OnRestartApplicationExecuteAsync()
        {
            // The restart happens only on an explicit Yes; No leaves the application running with
            // the update pending.
            var result = await _messageService.ShowAsync("Do you want to restart now to apply the latest updates?", "Restart application?", MessageButton.YesNo,
                MessageImage.Question);

            if (result == MessageResult.Yes)
            {
                await _restartApplicationService.RestartAsync();
            }
        }

        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            var aboutInfo = _aboutInfoService.GetAboutInfo();

            _configurationService.ConfigurationChanged += OnConfigurationChanged;
            _updateService.UpdateInstalling += OnUpdateInstalling;
            _updateService.UpdateInstalled += OnUpdateInstalled;
            _updateService.UpdateProgress += OnUpdateProgress;

            // Copies the service's installed flag so later status text starts from it.
            // UpdateStatus is not called here, so Status stays empty until an install event
            // arrives.
            IsUpdatedInstalled = _updateService.IsUpdatedInstalled;
            Version = aboutInfo.DisplayVersion;

            // Fills in the enabled and channel text immediately instead of waiting for a
            // configuration change.
            UpdateAutoUpdateInfo();
        }

        protected override Task CloseAsync()
        {
            _configurationService.ConfigurationChanged -= OnConfigurationChanged;
            _updateService.UpdateInstalling -= OnUpdateInstalling;
            _updateService.UpdateInstalled -= OnUpdateInstalled;
            _updateService.UpdateProgress -= OnUpdateProgress;

            return base.CloseAsync();
        }

        private void OnConfigurationChanged(object sender, ConfigurationChangedEventArgs e)
        {
            // Substring match on the key: any key containing "Updates" triggers a refresh, and all
            // other keys are ignored.
            if (e.Key.Contains("Updates"))
            {
                UpdateAutoUpdateInfo();
            }
        }

        private void OnUpdateInstalling(object sender, SquirrelEventArgs e)
        {
            IsUpdatedInstalling = true;
            // Resetting to 0 stops a percentage left over from an earlier install from being
            // appended to the status.
            Progress = 0;

            UpdateStatus();
        }

        private void OnUpdateInstalled(object sender, SquirrelEventArgs e)
        {
            IsUpdatedInstalling = false;
            // The installed flag follows the install result rather than always becoming true.
            IsUpdatedInstalled = e.SquirrelResult.IsUpdateInstalledOrAvailable;
            Progress = 100;

            UpdateStatus();
        }

        private void OnUpdateProgress(object sender, SquirrelProgressEventArgs e)
        {
            // Each progress event rebuilds the status, so the percentage shown follows the
            // progress.
            Progress = e.Percentage;

            UpdateStatus();
        }

        private void UpdateStatus()
        {
            // Only one branch applies, and installing takes priority over installed. When neither
            // flag is set, Status becomes empty and no callout is shown or hidden.
            var status = string.Empty;

            if (IsUpdatedInstalling)
            {
                _calloutManager.ShowCallout("Application.Updates.Installing");

                status += LanguageHelper.GetString("BrirerenUi_SquirrelStatusView_Image_ToolTip_UpdateIsInstalling");

                // At 0 the percentage is left out. For example, Progress 0 gives just the
                // installing text, while Progress 42 gives that text followed by " (42%)".
                if (Progress > 0)
                {
                    status += $" ({Progress}%)";
                }
            }
            else if (IsUpdatedInstalled)
            {
                // The installing callout is hidden before the installed callout is shown, so the
                // two do not appear together.
                _calloutManager.HideCallout("Application.Updates.Installing");
                _calloutManager.ShowCallout("Application.Updates.Installed");

                status += LanguageHelper.GetString("BrirerenUi_SquirrelStatusView_Image_ToolTip_UpdateIsInstalledClickHereToRestartToEnableTheNewFeatures");
            }

            Status = status;
        }

        private void UpdateAutoUpdateInfo()
        {
            var receivingAutomaticUpdates = string.Empty;
            var channelDescription = string.Empty;
            var checkForUpdates = _updateService.CheckForUpdates;

            // If there is no update system, or checks are turned off, the result is the disabled
            // text and an empty channel description.
            if (!_updateService.IsUpdateSystemAvailable || !checkForUpdates)
            {
                receivingAutomaticUpdates = "Automatic updates are disabled";
            }
            else
            {
                var channel = _updateService.CurrentChannel;

                // For example, a channel named "Beta" gives "Automatic updates are enabled for
                // beta versions"; the name is lower-cased using the current culture.
                receivingAutomaticUpdates = "Automatic updates are enabled for " + channel.Name.ToLower() + " versions";
                channelDescription = channel.Description;
            }

            // Both properties are assigned every time, so switching to disabled also clears any
            // earlier channel description.
            ReceivingAutomaticUpdates = receivingAutomaticUpdates;
            ChannelDescription = channelDescription;
        }
        #endregion

        #region 
        public static readonly PropertyData ReceivingAutomaticUpdatesProperty = RegisterProperty("ReceivingAutomaticUpdates", typeof(string));

        public static readonly PropertyData IsUpdatedInstallingProperty = RegisterProperty("IsUpdatedInstalling", typeof(bool));
        public static readonly PropertyData IsUpdatedInstalledProperty = RegisterProperty("IsUpdatedInstalled", typeof(bool));
        public static readonly PropertyData ProgressProperty = RegisterProperty("Progress", typeof(int));
        public static readonly PropertyData VersionProperty = RegisterProperty("Version", typeof(string));
        public static readonly PropertyData ChannelDescriptionProperty = RegisterProperty("ChannelDescription", typeof(string));
        public static readonly PropertyData StatusProperty = RegisterProperty("Status", typeof(string));
        #endregion
    }
}
