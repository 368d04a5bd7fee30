/*
 * Lets the user pick one of three crash reporting modes through three boolean properties that act
 * like a radio group. InitializeAsync loads the service's current mode and sets the flags to
 * match. Turning a flag on makes UpdateMode record that mode and clear the other two. The chosen
 * mode is held in _mode and only written back to the service when the view model is saved, so
 * cancelling leaves the service unchanged.
 */
namespace Brireren.ViewModels
{
    using System.Threading.Tasks;
    using Catel;
    using Catel.Data;
    using Catel.MVVM;
    using Brireren.CrashReporting;

    public class CrashReportingSettingsViewModel : ViewModelBase
    {
        /// <summary>
        /// Each change callback fires on every value change; the handlers act only when their flag
        /// turns true, so clearing a flag on its own never changes the mode.
        /// </summary>
        public static readonly PropertyData IsDisabledProperty = RegisterProperty(nameof(IsDisabled), typeof(bool), null,
            (sender, e) => ((CrashReportingSettingsViewModel)sender).OnIsDisabledChanged());

        public static readonly PropertyData IsLimitedProperty = RegisterProperty(nameof(IsLimited), typeof(bool), null,
            (sender, e) => ((CrashReportingSettingsViewModel)sender).OnIsLimitedChanged());

        public static readonly PropertyData IsFullProperty = RegisterProperty(nameof(IsFull), typeof(bool), null,
            (sender, e) => ((CrashReportingSettingsViewModel)sender).OnIsFullChanged());

        private readonly ICrashReportingModeService _crashReportingModeService;

        /// <summary>
        /// The pending choice; it is sent to the service only in SaveAsync.
        /// </summary>
        private CrashReportingMode _mode;
        /// <summary>
        /// Set while UpdateMode writes the three flags, whose change callbacks would otherwise call
        /// UpdateMode again.
        /// </summary>
        private bool _isUpdating;

        public CrashReportingSettingsViewModel(ICrashReportingModeService crashReportingModeService)
        {
            Argument.IsNotNull(() => crashReportingModeService);

            _crashReportingModeService = crashReportingModeService;
        }

        public bool IsDisabled
        {
            get { return GetValue<bool>(IsDisabledProperty); }
            set { SetValue(IsDisabledProperty, value); }
        }

        public bool IsLimited
        {
            get { return GetValue<bool>(IsLimitedProperty); }
            set { SetValue(IsLimitedProperty, value); }
        }

        public bool IsFull
        {
            get { return GetValue<bool>(IsFullProperty); }
            set { SetValue(IsFullProperty, value); }
        }

        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            // Runs UpdateMode once with the stored mode, so the flags show the current setting
            // before the user changes anything.
            UpdateMode(_crashReportingModeService.Mode);
        }

        protected override Task<bool> SaveAsync()
        {
            // Passes the last chosen mode to the service before the base save runs.
            _crashReportingModeService.SetMode(_mode);

            return base.SaveAsync();
        }

        private void OnIsDisabledChanged()
        {
            if (IsDisabled)
            {
                UpdateMode(CrashReportingMode.Disabled);
            }
        }

        private void OnIsLimitedChanged()
        {
            if (IsLimited)
            {
                UpdateMode(CrashReportingMode.Limited);
            }
        }

        private void OnIsFullChanged()
        {
            if (IsFull)
            {
                UpdateMode(CrashReportingMode.Full);
            }
        }

        /// <summary>
        /// Records the mode and sets exactly one matching flag. For example, turning on IsFull
        /// calls this with Full; setting IsDisabled and IsLimited to false fires their callbacks,
        /// which return early because the flags are false.
        /// </summary>
        private void UpdateMode(CrashReportingMode mode)
        {
            // Calls coming from the flag writes below end here, so the first caller's mode is
            // kept.
            if (_isUpdating)
            {
                return;
            }

            _isUpdating = true;

            _mode = mode;

            // A mode outside these three cases updates _mode but leaves the flags as they were.
            switch (_mode)
            {
                case CrashReportingMode.Disabled:
                    IsDisabled = true;
                    IsLimited = false;
                    IsFull = false;
                    break;

                case CrashReportingMode.Limited:
                    IsDisabled = false;
                    IsLimited = true;
                    IsFull = false;
                    break;

                case CrashReportingMode.Full:
                    IsDisabled = false;
                    IsLimited = false;
                    IsFull = true;
                    break;
            }

            _isUpdating = false;
        }
    }
}
