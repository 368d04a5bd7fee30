using Catel;
using Catel.IoC;
using Catel.Logging;
using Catel.Reflection;
using Orc.LicenseManager;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Brireren.Licensing
{
    /// <summary>
    /// Extensions <see cref="ILicenseValidationService"/>.
    /// </summary>
    public static class ILicenseValidationServiceExtensions
    {
        #region Fields
        private static readonly ILog Log = LogManager.GetLogger(typeof(ILicenseValidationServiceExtensions));
        #endregion

        #region Methods
        /// <summary>
        /// Determines whether there is a valid derived license for the entry assembly.
        /// </summary>
        /// <param name="licenseValidationService">The license validation service.</param>
        /// <param name="requestingCompanyName">Name of the requesting company.</param>
        /// <param name="requestingProductName">Name of the requesting product.</param>
        /// <param name="allowedDerivedLicenseUsages">The allowed derived license usages.</param>
        /// <returns><c>true</c> if there is a valid derived license for the entry assembly; otherwise <c>false</c>.</returns>
        public static bool HasValidLicenseForAnyDerivedLicense(this ILicenseValidationService licenseValidationService,
            string requestingCompanyName, string requestingProductName, IEnumerable<DerivedLicenseUsage> allowedDerivedLicenseUsages)
        {
            Argument.IsNotNull(() => licenseValidationService);

            var serviceLocator = licenseValidationService.GetServiceLocator();
            var applicationManagementService = serviceLocator.ResolveType<IApplicationIdService>();

            var entryAssemblyName = AssemblyHelper.GetEntryAssembly();

            if (string.Equals(requestingCompanyName, applicationManagementService.CompanyName, StringComparison.OrdinalIgnoreCase) &&
                string.Equals(requestingProductName, applicationManagementService.ProductName, StringComparison.OrdinalIgnoreCase))
            {
                Log.Debug("No need to check for derived license usage, current component is running standalone");
                return true;
            }

            foreach (var derivedLicenseUsage in allowedDerivedLicenseUsages)
            {
                // Check assembly name first
                if (!Regex.Match(entryAssemblyName.GetName().Name!, derivedLicenseUsage.AssemblyNamePattern,
                    RegexOptions.IgnoreCase).Success)
                {
                    Log.Debug("Cannot use derived license usage for assembly '{0}', assemblies don't match", derivedLicenseUsage.ProductName);
                    continue;
                }

                // From here on, the user must have a valid license
                if (!string.Equals(applicationManagementService.CompanyName, derivedLicenseUsage.CompanyName, StringComparison.OrdinalIgnoreCase))
                {
                    Log.Debug("Cannot use derived license usage for assembly '{0}', company names don't match", derivedLicenseUsage.ProductName);
                    continue;
                }

                if (!string.Equals(applicationManagementService.ProductName, derivedLicenseUsage.ProductName, StringComparison.OrdinalIgnoreCase))
                {
                    Log.Debug("Cannot use derived license usage for assembly '{0}', product names don't match", derivedLicenseUsage.ProductName);
                    continue;
                }

                Log.Debug("Can use derived license usage for assembly '{0}'", derivedLicenseUsage.ProductName);
                return true;
            }

            return false;
        }
        #endregion
    }
}
