/*
 * Describes the crash reporting page and builds its summary from the mode held by the crash
 * reporting mode service, read each time the summary is requested.
 */
using Catel;
using Brireren.CrashReporting;
using Orc.Wizard;

namespace Brireren.Wizards.Welcome.Models
{
    public class CrashReportingWizardPage : WizardPageBase, IWizardPageWithVersion
    {
        private readonly ICrashReportingModeService _crashReportingModeService;

        public CrashReportingWizardPage(ICrashReportingModeService crashReportingModeService)
        {
            Argument.IsNotNull(() => crashReportingModeService);
            _crashReportingModeService = crashReportingModeService;

            Title = "Crash Reporting";
            BreadcrumbTitle = "Reporting";
            Description = "Please select the crash reporting settings.";
        }

        public string Version
        {
            get { return "1.0.0"; }
        }

        public override ISummaryItem GetSummary()
        {
            // The mode is written in its ToString form after a fixed label, so the summary tracks
            // whatever the service holds rather than a value stored by the page.
            var summary = new SummaryItem()
            {
                Title = "Crash Reporting",
                Summary = $"Crash reporting mode: {_crashReportingModeService.Mode}"
            };

            return summary;
        }
    }
}
