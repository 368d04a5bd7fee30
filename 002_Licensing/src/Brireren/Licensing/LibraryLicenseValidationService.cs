using Catel.Reflection;
using Orc.LicenseManager;
using System.Threading.Tasks;
using Catel.IoC;
using Catel.Logging;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Brireren.Licensing
{
    /// <summary>
    /// Library license validation service.
    /// <para />
    /// This instance will also check if the current entry assembly is licensed as well. It is
    /// not possible to create a derived license on a library instance, the entry assembly must have its own license.
    /// </summary>
    public class LibraryLicenseValidationService : DefaultLicenseValidationService
    {
        #region Fields
        private readonly ILicenseService _licenseService;
        private bool _licenseChecked = false;
        private readonly object _lock = new object();
        #endregion

        #region Constructors
        public LibraryLicenseValidationService(LicenseInfo licenseInfo, IServiceLocator serviceLocator, Orc.LicenseManager.ILicenseValidationService licenseValidationService, ILicenseService licenseService)
            : base(licenseInfo, serviceLocator, licenseValidationService, licenseService)
        {
            _licenseService = ServiceLocator.ResolveType<ILicenseService>();
            RequiresMachineId = true;
        }

        public LibraryLicenseValidationService(LicenseInfo licenseInfo, IServiceLocator serviceLocator)
            : base(licenseInfo, serviceLocator, serviceLocator.ResolveType<Orc.LicenseManager.ILicenseValidationService>(), serviceLocator.ResolveType<ILicenseService>())
        {
            _licenseService = ServiceLocator.ResolveType<ILicenseService>();
            RequiresMachineId = true;
        }
        #endregion

        /// <summary>
        /// Gets or sets a value indicating whether this instance requires a license that is bound to a specific machine ID.
        /// </summary>
        /// <value><c>true</c> if requires machine ID; otherwise, <c>false</c>.</value>
        protected bool RequiresMachineId { get; set; }

        #region Logging
        private static readonly ILog Log = LogManager.GetLogger(typeof (LibraryLicenseValidationService));
        #endregion

        #region Methods
        /// <summary>
        /// Checks the license.
        /// </summary>
        /// <remarks>
        /// Note that frequent checking of a license by execution of this method will be cached internally.
        /// </remarks>
        public override async Task CheckLicenseAsync()
        {
            if (_licenseChecked)
            {
                return;
            }

            var skipLicenseCheck = await CanSkipLicenseCheckAsync();
            if (skipLicenseCheck)
            {
                return;
            }

            Log.Debug("Checking license");

            await base.CheckLicenseAsync();

            lock (_lock)
            {
                // Also check derived license usages, the entry assembly must be licensed to use derived usages as well!
                var libraryAssembly = GetLibraryAssembly();

                var allowedDerivedLicenses = new List<DerivedLicenseUsage>(GetAllowedDerivedLicenses());
                if (!this.HasValidLicenseForAnyDerivedLicense(libraryAssembly.Company(), libraryAssembly.Title(), allowedDerivedLicenses))
                {
                    throw Log.ErrorAndCreateException<InvalidLicenseException>("License is valid for the product, but not sufficient to use '{0}'",
                        $"{GetLibraryAssembly().Title()}");
                }

                // Check if license is based on machine ID
                if (RequiresMachineId)
                {
                    Log.Debug("This component requires a license bound to a specific machine ID, checking if the machine ID exists");

                    var license = _licenseService.LoadExistingLicense();
                    if (!license.Contains("<Attribute name=\"MachineID\">"))
                    {
                        throw Log.ErrorAndCreateException<InvalidLicenseException>("License is valid for the product, but requires a machine ID. Please contact the reseller or support");
                    }
                }

                Log.Debug("Checked license, license is valid");

                _licenseChecked = true;
            }
        }

        protected override async Task HandleInvalidLicenseAsync()
        {
            await base.HandleInvalidLicenseAsync();

            throw Log.ErrorAndCreateException<InvalidLicenseException>("Cannot find a valid license on this machine");
        }

        /// <summary>
        /// Gets the allowed derived licenses. This list will speed up license checks when certain 3rd party software vendors 
        /// bundled this software for small changes (desktop vs command line version). It is more performant to make several license
        /// checks here when needed instead of checking a license per assembly.
        /// <para />
        /// The default implementation will return an empty list.
        /// </summary>
        /// <returns>The list of licenses that is allowed for this usage.</returns>
        protected virtual IEnumerable<DerivedLicenseUsage> GetAllowedDerivedLicenses()
        {
            return new DerivedLicenseUsage[] { };
        }

        /// <summary>
        /// Gets the library assembly to check, by default this is the assembly of this type.
        /// </summary>
        /// <returns>The assembly to use for license checks.</returns>
        protected virtual Assembly GetLibraryAssembly()
        {
            return GetType().Assembly;
        }
        #endregion
    }
}
