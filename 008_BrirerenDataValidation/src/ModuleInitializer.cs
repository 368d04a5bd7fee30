/*
 * Registers the library's services in Catel's default service locator: the licence description,
 * the scheme file upgrader and the licence validation service. A host that registers its own
 * LicenseInfo or licence validator first keeps them.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

using Catel.Logging;
using Catel.IoC;
using Catel.Reflection;
using Brireren.DataValidation;
using Brireren.DataValidation.Services;

using Brireren.Licensing;



public static class ModuleInitializer
{
    public static void Initialize()
    {
        // The file upgrade service is always registered here and replaces any earlier
        // registration. The other two are added only when missing.
        var sl = ServiceLocator.Default;

        if (!sl.IsTypeRegistered<LicenseInfo>())
        {
            var licenseInfo = CreateLicenseInfo();
            sl.RegisterInstance(licenseInfo);
        }

        sl.RegisterType<IFileUpgradeService, FileUpgradeService>();
        sl.RegisterTypeIfNotYetRegistered<ILicenseValidationService, DataValidatorLicenseValidationService>();
    }

    /// <summary>
    /// Takes the company and product names from the assembly attributes of the assembly that
    /// contains Validator.
    /// </summary>
    private static LicenseInfo CreateLicenseInfo()
    {
        var currentAssembly = typeof(Validator).Assembly;
        var licenseInfo = new LicenseInfo
        {
            ApplicationId = "YOUR_LICENSE_APPLICATION_ID",
            CompanyName = currentAssembly.Company(),
            ProductName = currentAssembly.Title(),
        };
        return licenseInfo;
    }
}
