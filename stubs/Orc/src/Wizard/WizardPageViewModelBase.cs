// Stand-in for Orc.Wizard's page view model base, written for this project; holds only the members the project calls.
using Catel.MVVM;

namespace Orc.Wizard
{
    public abstract class WizardPageViewModelBase<TWizardPage> : ViewModelBase
        where TWizardPage : class, IWizardPage
    {
        protected WizardPageViewModelBase(TWizardPage wizardPage)
        {
            WizardPage = wizardPage;
            Wizard = wizardPage.Wizard;
        }

        /// <summary>
        /// The page is the model that the [ViewModelToModel] properties of a page view model map to.
        /// </summary>
        [Model]
        public TWizardPage WizardPage { get; }

        public IWizard Wizard { get; }
    }
}
