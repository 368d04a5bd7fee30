/*
 * Exposes the account service's current account to the ribbon status view and keeps it in step
 * with AccountUpdated. The subscription lasts from InitializeAsync to CloseAsync, so a closed view
 * model stops receiving updates.
 */
using System.Threading.Tasks;
using Catel;
using Catel.Data;
using Catel.IoC;
using Catel.MVVM;
using Catel.Windows.Threading;
using Brireren.Services;

namespace Brireren.ViewModels
{
    public class AccountRibbonViewModel : ViewModelBase
    {
        #region Variables
        private readonly IAccountService _accountService;
        #endregion

        #region Constructors
        public AccountRibbonViewModel(IAccountService accountService)
        {
            Argument.IsNotNull(() => accountService);

            _accountService = accountService;
        }
        #endregion

        public Account Account
        {
            get { return GetValue<Account>(AccountProperty); }
            private set { SetValue(AccountProperty, value); }
        }

        public static readonly PropertyData AccountProperty = RegisterProperty(nameof(Account), typeof(Account), null);

        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            _accountService.AccountUpdated += OnAccountServiceAccountUpdated;

            // Reading once at start shows the current account even if no update event ever fires.
            Update();
        }

        protected override async Task CloseAsync()
        {
            // Unsubscribing drops the service's reference to this view model, which would
            // otherwise keep it alive.
            _accountService.AccountUpdated -= OnAccountServiceAccountUpdated;

            await base.CloseAsync();
        }

        private void OnAccountServiceAccountUpdated(object sender, System.EventArgs e)
        {
            Update();
        }

        private void Update()
        {
            Account = _accountService.Account;
        }
    }
}
