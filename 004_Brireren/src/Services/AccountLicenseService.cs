/*
 * Makes sure a signed-in account holds a valid licence. It asks the user to log in when no account
 * is present and shows the licence dialog when the licence check fails. Two flags stop overlapping
 * calls from starting a second login loop or a second dialog while one is already running.
 */
using System.Threading.Tasks;
using Catel;
using Catel.Logging;
using Catel.Services;
using Brireren.ViewModels;
using Orc.LicenseManager;

namespace Brireren.Services
{
    public class AccountLicenseService : IAccountLicenseService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(AccountLicenseService));

        private readonly IAccountService _accountService;
        private readonly IApplicationLicenseService _applicationLicenseService;
        private readonly ILicenseService _licenseService;
        private readonly IUIVisualizerService _uiVisualizerService;

        private bool _isShowingLicenseDialog;
        private bool _isLoggingIn;

        public AccountLicenseService(IAccountService accountService, IApplicationLicenseService applicationLicenseService, ILicenseService licenseService, IUIVisualizerService uiVisualizerService)
        {
            Argument.IsNotNull(() => accountService);
            Argument.IsNotNull(() => applicationLicenseService);
            Argument.IsNotNull(() => licenseService);
            Argument.IsNotNull(() => uiVisualizerService);

            _accountService = accountService;
            _applicationLicenseService = applicationLicenseService;
            _licenseService = licenseService;
            _uiVisualizerService = uiVisualizerService;
        }

        public async Task EnsureValidLicenseAsync()
        {
            // A call that arrives while the dialog is open does nothing, so dialogs are never
            // stacked.
            if (_isShowingLicenseDialog)
            {
                return;
            }

            // Without an available account service there is nothing to check, and the licence is
            // left as it is.
            if (!_accountService.IsAvailable)
            {
                return;
            }

            var account = _accountService.Account;
            if (account is null)
            {
                if (_isLoggingIn)
                {
                    return;
                }

                // Can happen in very very rare cases
                _isLoggingIn = true;

                // Login is repeated until the account service reports an account; _isLoggingIn
                // makes other callers return instead of running their own loop.
                while (account is null)
                {
                    await _accountService.LoginAsync();
                    account = _accountService.Account;
                }

                _isLoggingIn = false;
            }

            Log.DebugIfAttached($"Found a valid account '{account}', updating license...");

            // Licence information is requested for the account before its validity is checked.
            await _applicationLicenseService.GetLicenseInfoAsync(true);

            if (!_applicationLicenseService.IsLicenseValid())
            {
                Log.Info("License is not valid, showing license dialog");

                if (_isShowingLicenseDialog)
                {
                    Log.DebugIfAttached("Already showing license dialog");
                    return;
                }

                _isShowingLicenseDialog = true;

                // The current user's stored licence is removed before the dialog opens, so the
                // dialog starts without the rejected one.
                _licenseService.RemoveLicense(LicenseMode.CurrentUser);

                await _uiVisualizerService.ShowDialogAsync<AccountLicenseViewModel>();

                _isShowingLicenseDialog = false;
            }
        }
    }
}
