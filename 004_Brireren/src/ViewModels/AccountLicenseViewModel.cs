/*
 * Fetches the user's licence and reports whether the download and the licence itself are usable.
 * The licence is fetched during initialization, and the download command fetches it again with a
 * forced update. Each fetch runs under a busy indicator, stores the returned LicenseInfo, and then
 * sets IsLicenseDownloadFailed from the service. Business-rule validation asks the service again
 * and adds an error for a failed download and another for an invalid licence.
 */
namespace Brireren.ViewModels
{
    using System.Threading.Tasks;
    using System.Collections.Generic;
    using Orc.LicenseManager;
    using Catel;
    using Catel.Data;
    using Catel.MVVM;
    using Catel.Services;
    using Brireren.Services;

    /// <summary>
    /// Account license view model.
    /// </summary>
    public class AccountLicenseViewModel : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// Set after every fetch; the initializer here is false, and the constructor sets it to
        /// false again, so it stays false until the first fetch finishes.
        /// </summary>
        public static readonly PropertyData IsLicenseDownloadFailedProperty = RegisterProperty(nameof(IsLicenseDownloadFailed), typeof(bool), null);
        public static readonly PropertyData LicenseInfoProperty = RegisterProperty(nameof(LicenseInfo), typeof(LicenseInfo), null);

        private readonly IApplicationLicenseService _applicationLicenseService;
        private readonly IPleaseWaitService _pleaseWaitService;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="AccountLicenseViewModel"/> class.
        /// </summary>
        /// <param name="applicationLicenseService"></param>
        /// <param name="pleaseWaitService"></param>
        public AccountLicenseViewModel(IApplicationLicenseService applicationLicenseService, IPleaseWaitService pleaseWaitService)
        {
            Argument.IsNotNull(() => applicationLicenseService);
            Argument.IsNotNull(() => pleaseWaitService);

            _applicationLicenseService = applicationLicenseService;
            _pleaseWaitService = pleaseWaitService;

            Title = "Account license required";

            IsLicenseDownloadFailed = false;

            // The command passes forceUpdate: true, so the service fetches again rather than
            // reusing an earlier result.
            DownloadLicenseCommand = new TaskCommand(OnDownloadLicenseCommandExecuteAsync);
        }

        #region Properties
        /// <summary>
        /// Download license command.
        /// </summary>
        public System.Windows.Input.ICommand DownloadLicenseCommand { get; }

        /// <summary>
        /// Is license download failed flag.
        /// </summary>
        public bool IsLicenseDownloadFailed
        {
            get { return GetValue<bool>(IsLicenseDownloadFailedProperty); }
            set { SetValue(IsLicenseDownloadFailedProperty, value); }
        }

        /// <summary>
        /// Gets the LicenseInfo value.
        /// </summary>
        public LicenseInfo LicenseInfo
        {
            get { return GetValue<LicenseInfo>(LicenseInfoProperty); }
            private set { SetValue(LicenseInfoProperty, value); }
        }
        #endregion

        #region Methods
        private async Task OnDownloadLicenseCommandExecuteAsync()
        {
            await UpdateLicenseAsync(forceUpdate: true);
        }

        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            // The first fetch is not forced, which leaves the service free to return a licence it
            // already has.
            await UpdateLicenseAsync();
        }

        protected override async Task CloseAsync()
        {
            await base.CloseAsync();
        }

        protected override void ValidateBusinessRules(List<IBusinessRuleValidationResult> validationResults)
        {
            base.ValidateBusinessRules(validationResults);

            var licenseService = _applicationLicenseService;
            if (licenseService is null)
            {
                return;
            }

            // Both checks run independently, so a failed download together with an invalid licence
            // produces two errors.
            if (!licenseService.IsLicenseDownloadSucceeded())
            {
                validationResults.Add(BusinessRuleValidationResult.CreateError("There was an error downloading the license file"));
            }

            if (!_applicationLicenseService.IsLicenseValid())
            {
                validationResults.Add(BusinessRuleValidationResult.CreateError("Please enter a valid license in order to continue"));
            }
        }

        private async Task UpdateLicenseAsync(bool forceUpdate = false)
        {
            // The busy indicator is popped when the scope is disposed, even if the fetch throws.
            using (_pleaseWaitService.PushInScope())
            {
                LicenseInfo = await _applicationLicenseService.GetLicenseInfoAsync(forceUpdate);
            }

            // This line runs after the scope ends; if GetLicenseInfoAsync throws, it is skipped,
            // and both LicenseInfo and IsLicenseDownloadFailed keep their previous values.
            IsLicenseDownloadFailed = !_applicationLicenseService.IsLicenseDownloadSucceeded();
        }
        #endregion
    }
}
