/*
 * Edits the update settings: whether the application checks for updates and which channel it
 * follows. InitializeAsync copies the current state from IUpdateService, the about info and
 * ApplicationInfo into bindable properties. The channel list is limited to the channels offered
 * for the running display version. SaveAsync writes back only the two values the user can edit,
 * the check flag and the channel. IsUpdateSystemAvailable and AreUpdatesGrouped are set only
 * during initialization and are exposed for display.
 */
namespace Brireren.ViewModels
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Catel;
    using Catel.Configuration;
    using Catel.Data;
    using Catel.MVVM;
    using Brireren.Services;
    using Orc.Squirrel;
    using Orchestra.Services;

    public class SquirrelSettingsViewModel : ViewModelBase
    {
        #region Fields
        private readonly IUpdateService _updateService;
        private readonly IExpertModeService _expertModeService;
        private readonly IAboutInfoService _aboutInfoService;
        private readonly ApplicationInfo _applicationInfo;
        #endregion

        #region Constructors
        public SquirrelSettingsViewModel(IUpdateService updateService, IExpertModeService expertModeService, IAboutInfoService aboutInfoService, ApplicationInfo applicationInfo)
        {
            Argument.IsNotNull(nameof(updateService), updateService);
            Argument.IsNotNull(nameof(expertModeService), expertModeService);
            Argument.IsNotNull(nameof(aboutInfoService), aboutInfoService);
            Argument.IsNotNull(nameof(applicationInfo), applicationInfo);

            _updateService = updateService;
            _expertModeService = expertModeService;
            _aboutInfoService = aboutInfoService;
            _applicationInfo = applicationInfo;
        }
        #endregion

        #region Properties
        /// <summary>
        /// This value is taken from the update service at initialization. It also decides whether
        /// SaveAsync writes the channel.
        /// </summary>
        public bool IsUpdateSystemAvailable
        {
            get { return GetValue<bool>(IsUpdateSystemAvailableProperty); }
            private set { SetValue(IsUpdateSystemAvailableProperty, value); }
        }

        /// <summary>
        /// Read from the application's automatic-update configuration; nothing here changes or
        /// saves it.
        /// </summary>
        public bool AreUpdatesGrouped
        {
            get { return GetValue<bool>(AreUpdatesGroupedProperty); }
            private set { SetValue(AreUpdatesGroupedProperty, value); }
        }

        public bool CheckForUpdates
        {
            get { return GetValue<bool>(CheckForUpdatesProperty); }
            set { SetValue(CheckForUpdatesProperty, value); }
        }

        public List<UpdateChannel> AvailableUpdateChannels
        {
            get { return GetValue<List<UpdateChannel>>(AvailableUpdateChannelsProperty); }
            private set { SetValue(AvailableUpdateChannelsProperty, value); }
        }

        public UpdateChannel UpdateChannel
        {
            get { return GetValue<UpdateChannel>(UpdateChannelProperty); }
            set { SetValue(UpdateChannelProperty, value); }
        }
        #endregion

        #region Methods
        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            // The display version is passed to the update service to choose which channels apply
            // to this build.
            var version = _aboutInfoService.GetAboutInfo().DisplayVersion;

            IsUpdateSystemAvailable = _updateService.IsUpdateSystemAvailable;
            AreUpdatesGrouped = _applicationInfo.AutomaticUpdates.AreUpdatesGrouped;
            CheckForUpdates = _updateService.CheckForUpdates;
            // Copied into a new list, so the bound collection does not depend on the sequence the
            // service returns.
            AvailableUpdateChannels = new List<UpdateChannel>(_updateService.GetUpdateChannelsForCurrentVersion(version));
            // The selection is read last, after the list it is chosen from has been filled.
            UpdateChannel = _updateService.CurrentChannel;
        }

        protected override Task<bool> SaveAsync()
        {
            // The check flag is written every time, even when the update system is unavailable.
            _updateService.CheckForUpdates = CheckForUpdates;

            // The channel is written only when the update system exists; otherwise the service's
            // CurrentChannel stays as it was.
            if (IsUpdateSystemAvailable)
            {
                _updateService.CurrentChannel = UpdateChannel;
            }

            // Returns the base result rather than a fixed true.
            return base.SaveAsync();
        }
        #endregion

        #region 
        public static readonly PropertyData IsUpdateSystemAvailableProperty = RegisterProperty("IsUpdateSystemAvailable", typeof(bool));
        public static readonly PropertyData AreUpdatesGroupedProperty = RegisterProperty("AreUpdatesGrouped", typeof(bool));
        public static readonly PropertyData CheckForUpdatesProperty = RegisterProperty("CheckForUpdates", typeof(bool));
        public static readonly PropertyData AvailableUpdateChannelsProperty = RegisterProperty("AvailableUpdateChannels", typeof(List<UpdateChannel>));
        public static readonly PropertyData UpdateChannelProperty = RegisterProperty("UpdateChannel", typeof(UpdateChannel));
        #endregion
    }
}
