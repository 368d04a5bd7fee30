// Stand-in for Orc.Wizard's wizard page, written for this project; holds only the members the project calls.
using System.Threading.Tasks;

namespace Orc.Wizard
{
    public interface IWizardPage
    {
        IWizard Wizard { get; set; }

        string Title { get; set; }

        string BreadcrumbTitle { get; set; }

        string Description { get; set; }

        bool IsVisited { get; set; }

        ISummaryItem GetSummary();

        Task SaveAsync();

        Task CancelAsync();
    }
}
