/*
 * View model for the automatic updates wizard page; it adds no behaviour of its own and only
 * passes its page model to the generic wizard page base class.
 */
namespace Brireren.Wizards.Welcome.ViewModels
{
    using Catel.Logging;
    using Catel.MVVM;
    using Catel.Services;
    using Brireren.Services;
    using Brireren.Wizards.Welcome.Models;
    using Models;
    using Orc.Wizard;

    public class AutomaticUpdatesWizardPageViewModel : WizardPageViewModelBase<AutomaticUpdatesWizardPage>
    {
        #region Constructors
        public AutomaticUpdatesWizardPageViewModel(AutomaticUpdatesWizardPage wizardPage)
            : base(wizardPage)
        {
        }
        #endregion
    }
}
