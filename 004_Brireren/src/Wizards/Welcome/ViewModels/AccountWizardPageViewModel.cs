/*
 * Wizard page view model that keeps the account page invalid until the account service holds an
 * account, and runs validation again each time the service raises its update event.
 */
namespace Brireren.Wizards.Welcome.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Windows.Threading;
    using Catel;
    using Catel.Data;
    using Catel.Logging;
    using Catel.MVVM;
    using Catel.Services;
    using Brireren.Services;
    using Brireren.Wizards.Welcome.Models;
    using Models;
    using Orc.Wizard;

    public class AccountWizardPageViewModel : WizardPageViewModelBase<AccountWizardPage>
    {
        #region Fields
        private readonly IAccountService _accountService;
        #endregion

        #region Constructors
        public AccountWizardPageViewModel(AccountWizardPage wizardPage, IAccountService accountService)
            : base(wizardPage)
        {
            Argument.IsNotNull(() => accountService);

            _accountService = accountService;
        }
        #endregion

        #region Methods
        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            // Subscribing here and unsubscribing in CloseAsync ties the handler to the open page,
            // so the service does not keep a closed view model referenced.
            _accountService.AccountUpdated += OnAccountServiceAccountUpdated;
        }

        protected override async Task CloseAsync()
        {
            _accountService.AccountUpdated -= OnAccountServiceAccountUpdated;

            await base.CloseAsync();
        }

        private void OnAccountServiceAccountUpdated(object? sender, EventArgs e)
        {
            // Forces validation, so the error appears or clears as soon as the account changes.
            Validate(true);
        }

        protected override void ValidateBusinessRules(List<IBusinessRuleValidationResult> validationResults)
        {
            base.ValidateBusinessRules(validationResults);

            // A null account adds a business rule error, which marks the page as invalid.
            var account = _accountService?.Account;
            if (account is null)
            {
                validationResults.Add(BusinessRuleValidationResult.CreateError("EltaRa account is required"));
            }
        }
        #endregion
    }
}
