/*
 * Describes the licence page and builds its summary from the licence service's status, queried
 * each time the summary is requested.
 */
using Catel;
using Brireren.Licensing;
using Orc.LicenseManager;
using Orc.Wizard;

namespace Brireren.Wizards.Welcome.Models
{
    public class LicenseWizardPage : WizardPageBase, IWizardPageWithVersion
    {
        private readonly ILicenseService _licenseService;

        public LicenseWizardPage(ILicenseService licenseService)
        {
            Argument.IsNotNull(() => licenseService);

            _licenseService = licenseService;

            Title = "License";
            Description = "Please enter the license details below.";
        }

        public string Version
        {
            get { return ""; }
        }

        public override ISummaryItem GetSummary()
        {
            // The summary shows the reason text reported with the status; string interpolation
            // turns a null reason into an empty string.
            _licenseService.GetLicenseStatus(out var status, out var reason);
            
            var summary = new SummaryItem()
            {
                Title = "License",
                Summary = $"{reason}"
            };

            return summary;
        }
    }
}
