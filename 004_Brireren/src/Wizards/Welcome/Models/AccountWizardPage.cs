/*
 * Describes the account sign-in page and builds its summary from the account service's current
 * account at the moment the summary is requested.
 */
using Catel;
using Brireren.Services;
using Orc.Wizard;

namespace Brireren.Wizards.Welcome.Models
{
    public class AccountWizardPage : WizardPageBase, IWizardPageWithVersion
    {
        private readonly IAccountService _accountService;
        public AccountWizardPage(IAccountService accountService)
        {
            Argument.IsNotNull(() => accountService);

            _accountService = accountService;

            Title = "EltaRa Account";
            BreadcrumbTitle = "Account";
            Description = "Log in to your EltaRa account.";
        }

        public string Version
        {
            get { return ""; }
        }

        public override ISummaryItem GetSummary()
        {
            var account = _accountService.Account;

            // A null account, or one whose ToString returns null, is shown as "no account".
            var summary = new SummaryItem()
            {
                Title = "Account",
                Summary = $"{account?.ToString() ?? "no account"}"
            };

            return summary;
        }
    }
}
