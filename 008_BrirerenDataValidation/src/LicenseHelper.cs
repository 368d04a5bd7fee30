/*
 * Resolves the license validation service from Catel's service locator on every call and returns
 * its license check task; the locator itself is read from ServiceLocator.Default once and then
 * cached.
 */
using System.Threading.Tasks;
using Catel.IoC;
using Brireren.Licensing;

namespace Brireren.DataValidation
{
    public static class LicenseHelper
    {
        private static IServiceLocator _serviceLocator;
        private static IServiceLocator Locator
        {
            get { return _serviceLocator ??= ServiceLocator.Default; }
        }

        public static Task CheckLicenseAsync()
        {
            var licenseValidationService = Locator.ResolveType<ILicenseValidationService>();
            return licenseValidationService.CheckLicenseAsync();
        }
    }
}
