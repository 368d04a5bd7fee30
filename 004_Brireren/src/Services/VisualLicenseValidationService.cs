/*
 * Replaces the default response to an invalid license with an interactive one, unless the account
 * service is available. It shows the license dialog on the UI dispatcher and then rechecks the
 * license through the base class. A flag stops a second dialog from opening while one is pending.
 * A countdown limits how many times the dialog is offered before the error is reported and the
 * application closes. It also replaces the network license service's default validation handler
 * with an async WPF helper.
 */
using System;
using System.Threading.Tasks;
using Catel.IoC;
using Catel.Logging;
using Catel.Services;
using Brireren.Licensing;
using Orchestra.Services;
using Orc.LicenseManager;
using Orc.LicenseManager.ViewModels;


namespace Brireren.Services
{
    public class VisualLicenseValidationService : DefaultLicenseValidationService
    {
        #region Constants

        private static readonly ILog Log = LogManager.GetLogger(typeof(VisualLicenseValidationService));

        #endregion

        #region Fields
        private readonly IEnsureStartupService _ensureStartupService;
        private readonly IMessageService _messageService;
        private readonly IUIVisualizerService _uiVisualizerService;
        private readonly ICloseApplicationService _closeApplicationService;
        private readonly ILicenseInfoService _licenseInfoService;
        private readonly IDispatcherService _dispatcherService;
        private readonly IAccountService _accountService;
        /// <summary>
        /// True from the moment the dialog is scheduled until it closes.
        /// </summary>
        private bool _isShowingLicenseWindow;

        /// <summary>
        /// Decremented before the check below, so handled calls one to three show the dialog and
        /// the fourth closes the application. Calls that return early above the decrement do not
        /// count.
        /// </summary>
        private int _counter = 4;

        #endregion

        #region Constructors
        public VisualLicenseValidationService(Brireren.Licensing.LicenseInfo licenseInfo, IServiceLocator serviceLocator,
            Orc.LicenseManager.ILicenseValidationService licenseValidationService, ILicenseService licenseService,
            IEnsureStartupService ensureStartupService, IMessageService messageService, IUIVisualizerService uiVisualizerService,
            ICloseApplicationService closeApplicationService, ILicenseInfoService licenseInfoService, IDispatcherService dispatcherService,
            IAccountService accountService)
            : base(licenseInfo, serviceLocator, licenseValidationService, licenseService)
        {
            _ensureStartupService = ensureStartupService;
            _messageService = messageService;
            _uiVisualizerService = uiVisualizerService;
            _closeApplicationService = closeApplicationService;
            _licenseInfoService = licenseInfoService;
            _dispatcherService = dispatcherService;
            _accountService = accountService;
        }
        #endregion

        #region Methods.

        protected override async Task HandleInvalidLicenseAsync()
        {
            // While the account service is available, invalid results are ignored and the
            // countdown is left unchanged.
            if (_accountService.IsAvailable)
            {
                Log.Info("License validation is disabled because the account service is active");
                return;
            }

            if (_isShowingLicenseWindow)
            {
                return;
            }

            _counter--;

            if (_counter <= 0)
            {
                _ensureStartupService.ConfirmApplicationStartedSuccessfully();
                await _messageService.ShowErrorAsync("The license is invalid, please contact sales or support", "");
                await _closeApplicationService.ReleaseAndCloseAsync();

                return;
            }

            // Set before BeginInvoke rather than inside the delegate, so a call arriving before
            // the dispatcher runs it already returns at the guard.
            _isShowingLicenseWindow = true;
            _dispatcherService.BeginInvoke(async () =>
            {
                try
                {
                    var licenseInfo = _licenseInfoService.GetLicenseInfo();

                    await _uiVisualizerService.ShowDialogAsync<LicenseViewModel>(licenseInfo, null);
                }
                finally
                {
                    // Cleared in finally so a failure in getting license info or showing the
                    // dialog still lets later invalid results open the dialog.
                    _isShowingLicenseWindow = false;
                }

                // The recheck runs after the flag is cleared, so if it leads back into
                // HandleInvalidLicenseAsync, the guard does not drop that call.
                await base.CheckLicenseAsync();
            }, true);
        }

        protected override void InitializeNetworkLicenseService(INetworkLicenseService networkLicenseService)
        {
            // Removing the default handler first leaves only the async WPF helper responding to
            // Validated.
            networkLicenseService.Validated -= NetworkValidationHelper.DefaultNetworkLicenseServiceValidationHandler;
            networkLicenseService.Validated += async (sender, e) =>
            {
                await WpfNetworkValidationHelper.DefaultNetworkLicenseServiceValidationHandlerAsync(sender, e);
            };
        }
        #endregion
    }
}
