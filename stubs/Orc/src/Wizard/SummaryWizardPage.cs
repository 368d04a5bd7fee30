// Stand-in for Orc.Wizard's summary page, written for this project; holds only the members the project calls.
using System.Collections.Generic;
using System.Linq;

namespace Orc.Wizard
{
    /// <summary>
    /// The last page of a wizard: it shows the summaries of the other pages.
    /// </summary>
    public class SummaryWizardPage : WizardPageBase
    {
        public SummaryWizardPage()
        {
            Title = "Summary";
            BreadcrumbTitle = "Summary";
            Description = "Below is a summary of the wizard";
        }

        public IEnumerable<ISummaryItem> GetSummaries()
        {
            return Wizard?.Pages.Where(x => !ReferenceEquals(x, this)).Select(x => x.GetSummary()).Where(x => x is not null)
                ?? Enumerable.Empty<ISummaryItem>();
        }

        public override ISummaryItem GetSummary() => null;
    }
}
