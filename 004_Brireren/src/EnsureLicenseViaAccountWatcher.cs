/*
 * Keeps the account license valid by asking the license service to ensure a valid license, once at
 * initialization and again whenever the account is updated.
 */
namespace Brireren
{
    using System;
    using System.Threading.Tasks;
    using Catel;
    using Catel.IoC;
    using Catel.Logging;
    using Brireren.Services;

    public class EnsureLicenseViaAccountWatcher : INeedCustomInitialization
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(EnsureLicenseViaAccountWatcher));
        private readonly IAccountService _accountService;
        private readonly IAccountLicenseService _accountLicenseService;

        public EnsureLicenseViaAccountWatcher(IAccountService accountService, IAccountLicenseService accountLicenseService)
        {
            Argument.IsNotNull(() => accountService);
            Argument.IsNotNull(() => accountLicenseService);

            _accountService = accountService;
            _accountLicenseService = accountLicenseService;

            // When the account service is unavailable the event is never subscribed, so only the
            // initialization check runs.
            if (!_accountService.IsAvailable)
            {
                Log.Debug("Account service is not available, not enabling this watcher");

                return;
            }

            _accountService.AccountUpdated += OnAccountServiceAccountUpdated;
        }

        /// <summary>
        /// Catel calls this after construction because the class implements
        /// INeedCustomInitialization. It runs whether or not the account service is available.
        /// </summary>
        public async void Initialize()
        {
            await UpdateLicenseAsync();
        }

        private async void OnAccountServiceAccountUpdated(object sender, EventArgs e)
        {
            Log.Info("Account updated, updating license");

            await UpdateLicenseAsync();
        }

        private async Task UpdateLicenseAsync()
        {
            await _accountLicenseService.EnsureValidLicenseAsync();
        }
    }
}
