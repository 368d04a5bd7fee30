/*
 * Adds licence details to a crash report. When the licence service reports a licensee that is not
 * blank, the report gets the licensee, the licence type and the expiry date; otherwise an empty
 * dictionary is returned. The mode in the context is never read, so this behaves the same in every
 * mode.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Catel;
using Catel.Reflection;
using Brireren.Licensing;
using Orc.LicenseManager;

namespace Brireren.CrashReporting
{
    public class LicenseInfoProvider : ICrashReportingProvider
    {
        private readonly ILicenseService _licenseService;

        public LicenseInfoProvider(ILicenseService licenseService)
        {
            Argument.IsNotNull(() => licenseService);

            _licenseService = licenseService;
        }

        public async Task<Dictionary<string, string>> ProvideAsync(CrashReportingContext crashReportingContext)
        {
            var data = new Dictionary<string, string>();

            var licensedTo = _licenseService.GetLicensedTo();
            if (!string.IsNullOrWhiteSpace(licensedTo))
            {
                data["Licensed to"] = licensedTo;
                data["License type"] = _licenseService.GetLicenseType();
                data["License expiration date"] = _licenseService.GetExpirationDate();
            }

            return data;
        }
    }
}
