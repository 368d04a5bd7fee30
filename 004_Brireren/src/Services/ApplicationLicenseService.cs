/*
 * Downloads the current user's license document from the configured license server, saves it, and
 * reports on the resulting license. GetLicenseInfoAsync caches its result in _licenseInfo, which
 * IsLicenseValid needs before it can report a valid license, and it records whether the last
 * download attempt worked for IsLicenseDownloadSucceeded.
 */
namespace Brireren.Services
{
    using System;
    using System.Net.Http;
    using System.Threading.Tasks;
    using Catel;
    using Catel.Data;
    using Catel.Logging;
    using Orc.LicenseManager;

    public class ApplicationLicenseService : IApplicationLicenseService
    {
        #region Constants
        private const string DownloadLicenseApiAddress = "api/v1.0/licensedocument/download/{0}/{1}";
        #endregion

        #region Fields
        private static readonly ILog Log = LogManager.GetLogger(typeof(ApplicationLicenseService));

        private readonly IAccountService _accountService;
        private readonly ApplicationInfo _applicationInfo;
        private readonly ILicenseInfoService _licenseInfoService;
        private readonly ILicenseValidationService _licenseValidationService;
        private readonly ILicenseService _licenseService;

        private bool _downloadLicenseSucceeded;
        private LicenseInfo _licenseInfo;
        /// <summary>
        /// Set while a retrieval runs, so a reentrant call returns the cached value instead of
        /// starting a second download.
        /// </summary>
        private bool _isRetrievingLicense;
        #endregion

        #region Constructors
        public ApplicationLicenseService(ApplicationInfo applicationInfo, IAccountService accountService,
            ILicenseService licenseService, ILicenseInfoService licenseInfoService, ILicenseValidationService licenseValidationService)
        {
            Argument.IsNotNull(() => applicationInfo);
            Argument.IsNotNull(() => accountService);
            Argument.IsNotNull(() => licenseService);
            Argument.IsNotNull(() => licenseInfoService);
            Argument.IsNotNull(() => licenseValidationService);

            _applicationInfo = applicationInfo;
            _accountService = accountService;
            _licenseService = licenseService;
            _licenseInfoService = licenseInfoService;
            _licenseValidationService = licenseValidationService;
        }
        #endregion

        #region Methods
        public async Task<LicenseInfo> GetLicenseInfoAsync(bool forceUpdate = false)
        {
            try
            {
                // The cached value is reused unless forceUpdate is set; a cached null doesn't
                // count, so each call retries until info is obtained.
                if (!forceUpdate && _licenseInfo != null)
                {
                    return _licenseInfo;
                }

                // While a retrieval is already running this returns whatever is cached, which is
                // null on the very first call.
                if (_isRetrievingLicense)
                {
                    return _licenseInfo;
                }

                _isRetrievingLicense = true;

                var canFetch = true;
                if (_applicationInfo.General == null)
                {
                    canFetch = false;
                }

                if (_applicationInfo.License == null)
                {
                    canFetch = false;
                }

                if (string.IsNullOrWhiteSpace(_applicationInfo.License?.LicenseServer))
                {
                    canFetch = false;
                }

                // With no account, one login attempt is made; if there is still no account, the
                // download is skipped.
                if (_accountService.Account == null)
                {
                    // Try to update account: maybe it's the first time and the token needs to update
                    await _accountService.LoginAsync();

                    if (_accountService.Account == null)
                    {
                        canFetch = false;
                    }
                }

                if (canFetch)
                {
                    // The success flag is reset only when a download is tried, so when fetching
                    // isn't possible it keeps the previous attempt's value.
                    _downloadLicenseSucceeded = false;

                    try
                    {
                        var licenseDocument = await GetLicenseDocumentAsync();

                        _licenseService.SaveLicense(licenseDocument, LicenseMode.CurrentUser);
                        _downloadLicenseSucceeded = true;
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex, "Error requesting license from server");
                    }
                }

                // Read whether the download ran, failed or was skipped, so this reflects whatever
                // license the license info service holds.
                _licenseInfo = _licenseInfoService.GetLicenseInfo();
            }
            finally
            {
                _isRetrievingLicense = false;
            }

            return _licenseInfo;
        }

        public bool IsLicenseValid()
        {
            // When there is no license section or application id, the method returns true without
            // checking any license.
            if (_applicationInfo.License == null || _applicationInfo.License.ApplicationId == null)
            {
                return true;
            }

            // False until GetLicenseInfoAsync has produced info, even if a license is already
            // saved.
            if (_licenseInfo == null)
            {
                return false;
            }

            var currentLicense = _licenseService.CurrentLicense;
            if (currentLicense == null)
            {
                return false;
            }

            var validationResult = _licenseValidationService.ValidateLicense(currentLicense.ToString());
            return !validationResult.HasErrors;
        }

        public bool IsLicenseDownloadSucceeded()
        {
            // When the account service is unavailable this reports success whatever the flag
            // holds.
            if (!_accountService.IsAvailable)
            {
                return true;
            }

            return _downloadLicenseSucceeded;
        }

        private async Task<string> GetLicenseDocumentAsync()
        {
            Log.DebugIfAttached("Fetching updated license document");

            // Called only after GetLicenseInfoAsync has confirmed that General and
            // License.LicenseServer are set. The relative path is resolved against the server
            // address by standard URI rules, so a server address whose path lacks a trailing slash
            // loses its last segment; AppId X and Version 2.0 give
            // api/v1.0/licensedocument/download/X/2.0 under the server. Request failures propagate
            // to the caller's catch.
            var licenseUri = new Uri(new Uri(_applicationInfo.License.LicenseServer),
                string.Format(DownloadLicenseApiAddress, _applicationInfo.General.AppId, _applicationInfo.General.Version));

            var httpClient = await _accountService.GetHttpClientAsync();
            var result = await httpClient.GetStringAsync(licenseUri);

            return result;
        }
        #endregion
    }
}
