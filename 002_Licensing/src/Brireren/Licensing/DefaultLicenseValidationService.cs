/*
 * Runs the application's license check and reports the license expiration date. CheckLicenseAsync
 * first asks CanSkipLicenseCheckAsync whether to skip. If not, it registers the expiration
 * behavior and copies the identity from LicenseInfo into the resolved IApplicationIdService. It
 * then runs a local check and, only if that passes, a server check. Either failure goes to the
 * overridable HandleInvalidLicenseAsync hook, which does nothing here.
 * CheckLicenseOnLocalNetworkAsync and GetLicenseExpirationDateTime work on their own and resolve
 * their services from ServiceLocator on each call.
 */
using Catel;
using Catel.Collections;
using Catel.Data;
using Catel.IoC;
using Catel.Logging;
using Catel.Reflection;
using Catel.Services;
using Catel.Threading;
using Orc.LicenseManager;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace Brireren.Licensing
{
    public class DefaultLicenseValidationService : ILicenseValidationService
    {
        /// <summary>
        /// Serves both steps of the server path: ValidateLicenseOnServer asks the remote server,
        /// and ValidateLicense then checks the same license string locally.
        /// </summary>
        private readonly Orc.LicenseManager.ILicenseValidationService _licenseValidationService;
        private readonly ILicenseService _licenseService;

        private static readonly ILog Log = LogManager.GetLogger(typeof(DefaultLicenseValidationService));

        /// <summary>
        /// Computed once, on first read, by scanning the assemblies loaded at that moment for a
        /// full name that starts, ignoring case, with the NUnit framework name; assemblies loaded
        /// later do not change the cached value.
        /// </summary>
        protected static readonly Lazy<bool> IsRunningInNUnit = new Lazy<bool>(() => AppDomain.CurrentDomain.GetAssemblies().Any(a => a.FullName.ToLowerInvariant().StartsWith("nunit.framework")));
        /// <summary>
        /// The debugger state is captured on the first read and cached, so attaching or detaching a
        /// debugger afterwards does not change whether checks are skipped.
        /// </summary>
        protected static readonly Lazy<bool> IsRunningInDebugger = new Lazy<bool>(() => Debugger.IsAttached);

        public DefaultLicenseValidationService(LicenseInfo licenseInfo, IServiceLocator serviceLocator,
            Orc.LicenseManager.ILicenseValidationService licenseValidationService, ILicenseService licenseService)
        {
            // A null argument throws here, so every member may use LicenseInfo, ServiceLocator and
            // both services without null checks.
            Argument.IsNotNull(() => licenseInfo);
            Argument.IsNotNull(() => serviceLocator);
            Argument.IsNotNull(() => licenseValidationService);
            Argument.IsNotNull(() => licenseService);

            LicenseInfo = licenseInfo;
            ServiceLocator = serviceLocator;
            _licenseValidationService = licenseValidationService;
            _licenseService = licenseService;
        }

        protected IServiceLocator ServiceLocator { get; private set; }
        protected LicenseInfo LicenseInfo { get; private set; }

        /// <summary>
        /// The debugger test runs before the NUnit test, so under a debugger only the debugger
        /// message is logged; derived classes can override this to add or remove skip conditions.
        /// </summary>
        protected virtual async Task<bool> CanSkipLicenseCheckAsync()
        {
            if (IsRunningInDebugger.Value)
            {
                Log.Info("Debugger is attached, skipping license checking");
                return true;
            }

            if (IsRunningInNUnit.Value)
            {
                Log.Info("NUnit is attached, skipping license checking");
                return true;
            }

            return false;
        }

        public virtual async Task CheckLicenseAsync()
        {
            var skipLicenseCheck = await CanSkipLicenseCheckAsync();
            if (skipLicenseCheck)
            {
                return;
            }

            // The registration happens only on a run that is not skipped, and before the identity
            // is set and either validation step runs.
            ServiceLocator.RegisterType<IExpirationBehavior, PreventUsageOfLaterReleasedVersionsExpirationBehavior>();

            var licenseInfo = LicenseInfo;

            // The copied ApplicationId may be null, because LicenseInfo.ApplicationId is nullable
            // and is not checked here.
            var applicationManagementService = ServiceLocator.ResolveType<IApplicationIdService>();

            applicationManagementService.ApplicationId = licenseInfo.ApplicationId;
            applicationManagementService.CompanyName = licenseInfo.CompanyName;
            applicationManagementService.ProductName = licenseInfo.ProductName;

            // A local failure returns straight after the hook, so the server is never contacted
            // for a license that fails locally.
            var localValidationResult = await ValidateLocallyAsync();
            if (!localValidationResult)
            {
                await HandleInvalidLicenseAsync();
                return;
            }

            var serverValidationResult = await ValidateOnServerAsync();
            if (!serverValidationResult)
            {
                await HandleInvalidLicenseAsync();
            }
        }

        protected virtual async Task<bool> ValidateLocallyAsync()
        {
            // A missing or whitespace-only license fails at once, without asking for a status.
            var license = _licenseService.LoadExistingLicense();
            if (string.IsNullOrWhiteSpace(license))
            {
                return false;
            }

            _licenseService.GetLicenseStatus(out var licenseStatus, out var licenseInfoMessage);

            // Expired and Invalid both fail here. DebugMode passes, but it is reached only when an
            // override of CanSkipLicenseCheckAsync lets a run under a debugger get this far.
            return licenseStatus == LicenseStatus.Valid ||
                   licenseStatus == LicenseStatus.ExpiringSoon ||
                   licenseStatus == LicenseStatus.DebugMode;
        }

        protected virtual async Task<bool> ValidateOnServerAsync()
        {
            var licenseServer = LicenseInfo.LicenseServer;
            // An empty LicenseServer makes the server step pass, so the local check alone decides
            // the result.
            if (string.IsNullOrWhiteSpace(licenseServer))
            {
                // No need to check
                return true;
            }

            var license = _licenseService.LoadExistingLicense();
            if (string.IsNullOrWhiteSpace(license))
            {
                return false;
            }

            // A valid server answer is not enough: the same string must also pass the local
            // ValidateLicense below, and only both together return true.
            var result = _licenseValidationService.ValidateLicenseOnServer(license, licenseServer);
            if (!result.IsValid)
            {
                Log.Error("The server returned that the license is invalid and contains the following errors:");
                Log.Error("  * {0}", result.AdditionalInfo);
                return false;
            }

            Log.Debug("Server returned valid license, doing a local check to be sure that the server wasn't forged");

            var validationContext = _licenseValidationService.ValidateLicense(license);
            if (validationContext.HasErrors)
            {
                Log.Error("The license is invalid and contains the following errors:");

                // Each validation error is logged on its own line under the heading above, before
                // false is returned.
                foreach (var error in validationContext.GetErrors())
                {
                    Log.Error("  * {0}", error.Message);
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns an already completed task, so an invalid license is silently ignored unless a
        /// subclass overrides this to throw or react.
        /// </summary>
        protected virtual Task HandleInvalidLicenseAsync()
        {
            return TaskHelper.Completed;
        }

        protected virtual void InitializeNetworkLicenseService(INetworkLicenseService networkLicenseService)
        {
            networkLicenseService.Validated += NetworkValidationHelper.DefaultNetworkLicenseServiceValidationHandler;
        }

        public virtual async Task CheckLicenseOnLocalNetworkAsync()
        {
            var networkLicenseService = ServiceLocator.ResolveType<INetworkLicenseService>();
            // The Validated handler is attached before ValidateLicense runs, so the event from
            // that first validation, if raised, reaches it.
            InitializeNetworkLicenseService(networkLicenseService);

            networkLicenseService.ValidateLicense();
            // Re-validation uses the configured interval; for example, a NetworkIntervalInMinutes
            // of 15 gives a TimeSpan of 15 minutes.
            networkLicenseService.Initialize(TimeSpan.FromMinutes(LicenseInfo.NetworkIntervalInMinutes));
        }

        public virtual DateTime GetLicenseExpirationDateTime()
        {
            // DateTime.MaxValue stands for "no expiration" and is returned whenever the license
            // service reports no date.
            var result = DateTime.MaxValue;

            // Resolves the license service again from ServiceLocator instead of using the injected
            // field.
            var licenseService = ServiceLocator.ResolveType<ILicenseService>();
            var dateTime = licenseService.GetCurrentLicenseExpirationDateTime();
            if (dateTime.HasValue)
            {
                result = dateTime.Value;
            }

            return result;
        }
    }
}
