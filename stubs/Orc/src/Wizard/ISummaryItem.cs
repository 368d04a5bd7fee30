// Stand-in for Orc.Wizard's summary item, written for this project; holds only the members the project calls.
namespace Orc.Wizard
{
    public interface ISummaryItem
    {
        IWizardPage Page { get; set; }

        string Title { get; set; }

        string Summary { get; set; }
    }
}
