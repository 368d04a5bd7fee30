/*
 * The library's own licence check: a library licence as 002 checks it, for the licence
 * description that the module initializer registers. An invalid licence throws
 * InvalidLicenseException.
 */
using Catel.IoC;
using Brireren.Licensing;

namespace Brireren.DataValidation
{
    public class DataValidatorLicenseValidationService : LibraryLicenseValidationService
    {
        public DataValidatorLicenseValidationService(LicenseInfo licenseInfo, IServiceLocator serviceLocator)
            : base(licenseInfo, serviceLocator)
        {
        }
    }
}
