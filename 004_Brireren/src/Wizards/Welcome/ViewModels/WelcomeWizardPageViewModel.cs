/*
 * Backs the welcome page, whose only action is opening the support web address. Each time the
 * command runs, it reads the address from the injected application info and hands it to the
 * process service. When no address is configured, it logs a warning and does nothing else.
 */
using System.Threading.Tasks;
using Catel;
using Catel.Logging;
using Catel.MVVM;
using Catel.Services;
using Brireren.Wizards.Welcome.Models;
using Orc.Wizard;

namespace Brireren.Wizards.Welcome.ViewModels
{
    public class WelcomeWizardPageViewModel : WizardPageViewModelBase<WelcomeWizardPage>
    {
        #region Fields
        private readonly ApplicationInfo _applicationInfo;
        private readonly IProcessService _processService;
        private static readonly ILog Log = LogManager.GetCurrentClassLogger();
        #endregion

        #region Constructor & destructor
        public WelcomeWizardPageViewModel(WelcomeWizardPage wizardPage, ApplicationInfo applicationInfo,
            IProcessService processService)
            : base(wizardPage)
        {
            Argument.IsNotNull(() => applicationInfo);
            Argument.IsNotNull(() => processService);

            _applicationInfo = applicationInfo;
            _processService = processService;

            ContactSupport = new TaskCommand(OnContactSupportExecuteAsync);
        }

        public TaskCommand ContactSupport { get; private set; }
        #endregion

        #region Methods


        private async Task OnContactSupportExecuteAsync()
        {
            // The null-conditional access covers application info without automatic support
            // settings; that case and an empty address both lead to the early return below.
            var contactSupportUrl = _applicationInfo.AutomaticSupport?.WebSupportUrl;
            if (string.IsNullOrEmpty(contactSupportUrl))
            {
                Log.Warning("Contact support url is not defined");
                return;
            }

            // No need to wait
            _processService.StartProcess(contactSupportUrl);
        }
        #endregion
    }
}
