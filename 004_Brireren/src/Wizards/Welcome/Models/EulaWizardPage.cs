/*
 * Describes the EULA page and builds its summary straight from two roaming configuration values
 * rather than through the EULA service, so it reflects whatever those keys hold when the summary
 * is requested.
 */
using System;
using Catel;
using Catel.Configuration;
using Orc.Wizard;

namespace Brireren.Wizards.Welcome.Models
{
    public class EulaWizardPage : WizardPageBase, IWizardPageWithVersion
    {
        private readonly IConfigurationService _configurationService;

        public EulaWizardPage(IConfigurationService configurationService)
        {
            Argument.IsNotNull(() => configurationService);
            _configurationService = configurationService;

            Title = "End User License Agreement (EULA)";
            BreadcrumbTitle = "EULA";
            Description = "Please review the EULA below. By pressing next you are agreeing to this license.";
        }

        public string Version
        {
            get { return ""; }
        }

        public override ISummaryItem GetSummary()
        {
            var eulaAccepted = "EULA has not been accepted";
            // A missing key reads as false, so a fresh installation reports the not-accepted text.
            var eulaAccepted2 = _configurationService.GetRoamingValue("Eula.AcceptedEula", false);
            if (eulaAccepted2)
            {
                // If the flag is set but no date is stored, DateTime.Now is the fallback, and the
                // summary shows the current time as the acceptance moment.
                var eulaTime = _configurationService.GetRoamingValue("Eula.AcceptanceDate", DateTime.Now);
                eulaAccepted = $"EULA has been accepted on {eulaTime}";
            }

            var summary = new SummaryItem()
            {
                Title = "End user license agreement (EULA)",
                Summary = $"{eulaAccepted}"
            };

            return summary;
        }
    }
}
