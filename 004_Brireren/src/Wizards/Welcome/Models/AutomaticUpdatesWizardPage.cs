/*
 * Describes the automatic updates page and reports, whenever the summary is requested, whether the
 * update service checks for updates and on which channel.
 */
using Catel;
using Orc.Wizard;
using Orc.Squirrel;

namespace Brireren.Wizards.Welcome.Models
{
    public class AutomaticUpdatesWizardPage : WizardPageBase, IWizardPageWithVersion
    {
        private readonly IUpdateService _updateService;

        public AutomaticUpdatesWizardPage(IUpdateService updateService)
        {
            Argument.IsNotNull(() => updateService);

            _updateService = updateService;

            Title = "Automatic Updates";
            BreadcrumbTitle = "Updates";
            Description = "Configure how to receive automatic updates.";
        }

        public string Version
        {
            get { return "1.0.0"; }
        }

        public override ISummaryItem GetSummary()
        {
            var summary = new SummaryItem()
            {
                Title = "Automatic Updates",
                Summary = "Automatic updates are disabled"
            };

            // CurrentChannel.Name is read only on this path, so a channel must be set whenever
            // update checks are on, or a NullReferenceException is thrown.
            if (_updateService.CheckForUpdates)
            {
                summary.Summary = $"Automatic updates are enabled for the '{_updateService.CurrentChannel.Name}' channel";
            }

            return summary;
        }
    }
}
