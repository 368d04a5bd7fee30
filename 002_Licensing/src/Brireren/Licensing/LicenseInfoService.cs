/*
 * Supplies the license dialog data built from the shared LicenseInfo. As a side effect, it fills
 * the application id service's ApplicationId when that is blank.
 */
using Catel;
using Catel.IoC;
using Catel.Services;
using Orc.LicenseManager;

namespace Brireren.Licensing
{
    public class LicenseInfoService : ILicenseInfoService
    {
        #region Fields
        private readonly LicenseInfo _licenseInfo;
        private readonly IApplicationIdService _applicationIdService;
        #endregion

        #region Constructors
        public LicenseInfoService(LicenseInfo licenseInfo, IApplicationIdService applicationIdService)
        {
            Argument.IsNotNull(() => licenseInfo);
            Argument.IsNotNull(() => applicationIdService);

            _licenseInfo = licenseInfo;
            _applicationIdService = applicationIdService;
        }
        #endregion

        #region Methods
        public Orc.LicenseManager.LicenseInfo GetLicenseInfo()
        {
            var licenseInfo = _licenseInfo;

            // Only a null or whitespace ApplicationId is replaced, so an id already set elsewhere,
            // for example by CheckLicenseAsync, is kept.
            if (string.IsNullOrWhiteSpace(_applicationIdService.ApplicationId))
            {
                _applicationIdService.ApplicationId = licenseInfo.ApplicationId;
            }

            // A new object is built on every call from the current LicenseInfo values, so later
            // changes to ProductName or LogoUri appear on the next call.
            return new Orc.LicenseManager.LicenseInfo()
            {
                Title = licenseInfo.ProductName,
                ImageUri = licenseInfo.LogoUri,
                Text = "In order to use this software, a license is required."
            };
        }
        #endregion
    }
}
