// Stand-in for Orc.Wizard's summary item, written for this project; holds only the members the project calls.
namespace Orc.Wizard
{
    public class SummaryItem : ISummaryItem
    {
        public IWizardPage Page { get; set; }

        public string Title { get; set; }

        public string Summary { get; set; }
    }
}
