// Stand-in for Orc.Wizard's wizard page base, written for this project; holds only the members the project calls.
using System.Threading.Tasks;
using Catel.Data;
using Catel.MVVM;

namespace Orc.Wizard
{
    public abstract class WizardPageBase : ModelBase, IWizardPage
    {
        public IWizard Wizard { get; set; }

        public string Title { get; set; }

        public string BreadcrumbTitle { get; set; }

        public string Description { get; set; }

        public bool IsVisited { get; set; }

        public IViewModel ViewModel { get; set; }

        /// <summary>
        /// A page without its own summary lists its title and description.
        /// </summary>
        public virtual ISummaryItem GetSummary()
        {
            return new SummaryItem
            {
                Page = this,
                Title = Title,
                Summary = Description
            };
        }

        public virtual Task SaveAsync() => Task.CompletedTask;

        public virtual Task CancelAsync() => Task.CompletedTask;
    }
}
