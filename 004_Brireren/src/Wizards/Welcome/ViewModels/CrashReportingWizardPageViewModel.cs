/*
 * View model for the crash reporting wizard page; it only hands its page model to the generic
 * wizard page base class.
 */
namespace Brireren.Wizards.Welcome.ViewModels
{
    using Catel.Logging;
    using Catel.MVVM;
    using Brireren.Wizards.Welcome.Models;
    using Catel.Services;
    using Orc.Wizard;
    using Models;

    public class CrashReportingWizardPageViewModel : WizardPageViewModelBase<CrashReportingWizardPage>
    {
        #region Constructors
        public CrashReportingWizardPageViewModel(CrashReportingWizardPage wizardPage)
            : base(wizardPage)
        {
        }
        #endregion
    }
}
