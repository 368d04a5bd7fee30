/*
 * Drives the licence page by loading the current licence information, flagging a failed download,
 * and blocking the wizard with validation errors until a valid licence is present. Loading happens
 * in UpdateLicenseAsync. It runs on initialization, on the download command, and whenever the
 * licence service reports a changed licence. The subscription is made in InitializeAsync and
 * removed in CloseAsync, so the two must stay paired.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;
using Catel;
using Catel.Data;
using Catel.MVVM;
using Catel.Services;
using Brireren.Services;
using Brireren.Wizards.Welcome.Models;
using Orc.LicenseManager;
using Orc.Wizard;

namespace Brireren.Wizards.Welcome.ViewModels
{
    public class LicenseWizardPageViewModel : WizardPageViewModelBase<LicenseWizardPage>
    {
        #region Fields
        private readonly IApplicationLicenseService _applicationLicenseService;
        private readonly IPleaseWaitService _pleaseWaitService;
        private readonly ILicenseService _licenseService;
        #endregion

        private readonly DispatcherTimer _dispatcherTimer = new DispatcherTimer();

        #region Constructors
        public LicenseWizardPageViewModel(LicenseWizardPage wizardPage, IApplicationLicenseService applicationLicenseService, IPleaseWaitService pleaseWaitService, ILicenseService licenseService)
            : base(wizardPage)
        {
            Argument.IsNotNull(() => applicationLicenseService);
            Argument.IsNotNull(() => pleaseWaitService);
            Argument.IsNotNull(() => licenseService);

            _applicationLicenseService = applicationLicenseService;
            _pleaseWaitService = pleaseWaitService;
            _licenseService = licenseService;

            IsLicenseDownloadFailed = false;
            DownloadLicenseCommand = new TaskCommand(OnDownloadLicenseCommandExecuteAsync);
        }
        #endregion

        #region Commands

        /// <summary>Gets the DownloadLicense command.</summary>
        public ICommand DownloadLicenseCommand { get; }

        #endregion
        #region Properties

        /// <summary>
        /// Gets or sets the property value.
        /// </summary>
        public bool IsLicenseDownloadFailed
        {
            get { return GetValue<bool>(IsLicenseDownloadFailedProperty); }
            set { SetValue(IsLicenseDownloadFailedProperty, value); }
        }

        public static readonly PropertyData IsLicenseDownloadFailedProperty = RegisterProperty(nameof(IsLicenseDownloadFailed), typeof(bool));

        /// <summary>
        /// Gets or sets the property value.
        /// </summary>
        public LicenseInfo LicenseInfo
        {
            get { return GetValue<LicenseInfo>(LicenseInfoProperty); }
            private set { SetValue(LicenseInfoProperty, value); }
        }

        public static readonly PropertyData LicenseInfoProperty = RegisterProperty(nameof(LicenseInfo), typeof(LicenseInfo));
        #endregion

        #region Methods
        private async Task OnDownloadLicenseCommandExecuteAsync()
        {
            await UpdateLicenseAsync();
        }
        #endregion

        #region IViewModel Members
        protected override async Task InitializeAsync()
        {
            // Subscribed before the base initialization and the first load, so a licence change
            // raised during that time still triggers a reload.
            _licenseService.CurrentLicenseChanged += OnLicenseServiceLicenseChanged;

            await base.InitializeAsync();

            await UpdateLicenseAsync();
        }

        /// <summary>
        /// Being async void, the reload cannot be awaited, and its exceptions cannot be caught by
        /// the code raising the event.
        /// </summary>
        private async void OnLicenseServiceLicenseChanged(object sender, System.EventArgs e)
        {
            await UpdateLicenseAsync();

            // Forces fresh validation so the page's errors, and with them the ability to continue,
            // follow the new licence.
            Validate(true);
        }

        protected override async Task CloseAsync()
        {
            // Without this removal, the service would keep the closed view model alive and keep
            // reloading it on every licence change.
            _licenseService.CurrentLicenseChanged -= OnLicenseServiceLicenseChanged;

            await base.CloseAsync();
        }

        protected override void ValidateBusinessRules(List<IBusinessRuleValidationResult> validationResults)
        {
            base.ValidateBusinessRules(validationResults);

            // The field is only assigned after the base constructor has run, so any validation
            // reached before then finds it null and adds no errors.
            if (_applicationLicenseService is null)
            {
                return;
            }

            // The two checks are independent: a failed download with no valid licence yields both
            // errors at once.
            if (!_applicationLicenseService.IsLicenseDownloadSucceeded())
            {
                validationResults.Add(BusinessRuleValidationResult.CreateError("There was an error downloading the license file"));
            }

            if (!_applicationLicenseService.IsLicenseValid())
            {
                validationResults.Add(BusinessRuleValidationResult.CreateError("Please enter a valid license in order to continue"));
            }
        }
        #endregion
        private async Task UpdateLicenseAsync()
        {
            // The busy indicator stays up while the licence information is fetched and is removed
            // when the scope is disposed, even if the fetch throws.
            using (_pleaseWaitService.PushInScope())
            {
                LicenseInfo = await _applicationLicenseService.GetLicenseInfoAsync(true);
            }

            // True only when both checks fail. A valid licence with a failed download gives false,
            // and so does an invalid licence whose download succeeded.
            IsLicenseDownloadFailed = !_applicationLicenseService.IsLicenseValid() && !_applicationLicenseService.IsLicenseDownloadSucceeded();
        }
    }
}
