/*
 * Describes the theme page and reports, as its summary, the base colour scheme currently held by
 * the theming service.
 */
using Catel;
using Orc.Wizard;
using Orc.Theming;

namespace Brireren.Wizards.Welcome.Models
{
    public class ThemeWizardPage : WizardPageBase, IWizardPageWithVersion
    {
        private readonly IBaseColorSchemeService _baseColorSchemeService;

        public ThemeWizardPage(IBaseColorSchemeService baseColorSchemeService)
        {
            Argument.IsNotNull(() => baseColorSchemeService);

            _baseColorSchemeService = baseColorSchemeService;

            Title = "Theme";
            Description = "Please select the theme of the application.";
        }

        public string Version
        {
            get { return "2"; }
        }

        public override ISummaryItem GetSummary()
        {
            // The scheme is read when the summary is requested, so a theme change made on the page
            // shows up without any state kept here.
            var summary = new SummaryItem()
            {
                Title = "Theme",
                Summary = _baseColorSchemeService.GetBaseColorScheme()
            };

            return summary;
        }
    }
}
