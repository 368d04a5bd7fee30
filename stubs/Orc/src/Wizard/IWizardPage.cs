// Stand-in for Orc.Wizard's wizard page, written for this project; holds only the members the project calls.
using System.Threading.Tasks;
using Catel.MVVM;

namespace Orc.Wizard
{
    public interface IWizardPage
    {
        IWizard Wizard { get; set; }

        string Title { get; set; }

        string BreadcrumbTitle { get; set; }

        string Description { get; set; }

        bool IsVisited { get; set; }

        /// <summary>
        /// The view model of the page while it is shown; the wizard validates and saves it on Next and Finish.
        /// </summary>
        IViewModel ViewModel { get; set; }

        ISummaryItem GetSummary();

        Task SaveAsync();

        Task CancelAsync();
    }
}
