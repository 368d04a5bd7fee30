// Stand-in for Orc.LicenseManager's licence dialog view model, written for this project; holds only the members the project calls.
// Shows whether a valid licence is installed and takes a licence the user enters: it is kept only when the licence
// validation service accepts it (which the stand-in never does), otherwise the reasons are shown and the dialog stays open.
using System;
using System.Linq;
using System.Threading.Tasks;
using Catel.Data;
using Catel.MVVM;

namespace Orc.LicenseManager.ViewModels
{
    public class LicenseViewModel : ViewModelBase
    {
        private readonly ILicenseService _licenseService;
        private readonly ILicenseValidationService _licenseValidationService;

        public LicenseViewModel(LicenseInfo licenseInfo, ILicenseService licenseService, ILicenseValidationService licenseValidationService)
        {
            _licenseService = licenseService;
            _licenseValidationService = licenseValidationService;

            LicenseInfo = licenseInfo;
            Title = licenseInfo?.Title;
            Status = string.IsNullOrWhiteSpace(licenseService.LoadExistingLicense()) ? "No valid licence is installed." : "A valid licence is installed.";
        }

        public LicenseInfo LicenseInfo { get; }

        public string Status { get; }

        public string License
        {
            get { return GetValue<string>(LicenseProperty); }
            set { SetValue(LicenseProperty, value); }
        }

        public static readonly PropertyData LicenseProperty = RegisterProperty(nameof(License), typeof(string));

        /// <summary>
        /// Why the entered licence was refused; empty until one is.
        /// </summary>
        public string ValidationMessage
        {
            get { return GetValue<string>(ValidationMessageProperty); }
            private set { SetValue(ValidationMessageProperty, value); }
        }

        public static readonly PropertyData ValidationMessageProperty = RegisterProperty(nameof(ValidationMessage), typeof(string));

        protected override Task<bool> SaveAsync()
        {
            var validationContext = _licenseValidationService.ValidateLicense(License);
            ValidationMessage = string.Join(Environment.NewLine, validationContext.GetErrors().Select(x => x.Message));
            if (validationContext.HasErrors)
            {
                return Task.FromResult(false);
            }

            _licenseService.SaveLicense(License);
            return Task.FromResult(true);
        }
    }
}
