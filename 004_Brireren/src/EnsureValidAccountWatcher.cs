/*
 * Prompts the user to sign in whenever the account service has no account, both at startup and
 * whenever the account later changes to none. Initialize and the AccountUpdated handler both call
 * StartAuthenticationAsync. That method waits five seconds and then opens the account dialog
 * through the UI visualizer, but only if no AccountViewModel is already active. A declined dialog
 * leads to a short pause and another full attempt.
 */
namespace Brireren
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Catel;
    using Catel.IoC;
    using Catel.Logging;
    using Catel.MVVM;
    using Catel.Services;
    using Brireren.Services;
    using Brireren.ViewModels;
    using IWorkspaceManager = Orc.WorkspaceManagement.IWorkspaceManager;

    /// <summary>
    /// Watcher for required authentication. May need to display dialogs and cannot just be put in a service because it should be synchronized with the UI.
    /// </summary>
    public class EnsureValidAccountWatcher : INeedCustomInitialization
    {
        #region Fields
        private static readonly ILog Log = LogManager.GetLogger(typeof(EnsureValidAccountWatcher));

        private readonly IAccountService _accountService;
        private readonly IDispatcherService _dispatcherService;
        private readonly IUIVisualizerService _uiVisualizerService;
        private readonly IViewModelManager _viewModelManager;
        #endregion

        #region Constructors
        public EnsureValidAccountWatcher(IAccountService accountService, IDispatcherService dispatcherService, IUIVisualizerService uiVisualizerService,
            IViewModelManager viewModelManager)
        {
            Argument.IsNotNull(() => accountService);
            Argument.IsNotNull(() => dispatcherService);
            Argument.IsNotNull(() => uiVisualizerService);

            _accountService = accountService;
            _dispatcherService = dispatcherService;
            _uiVisualizerService = uiVisualizerService;
            _viewModelManager = viewModelManager;

            // Every later account change, including a sign-out, is routed to
            // OnAccountServiceAccountUpdated for as long as this watcher exists.
            _accountService.AccountUpdated += OnAccountServiceAccountUpdated;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Covers the state at startup, before any AccountUpdated event has been raised.
        /// </summary>
        public async void Initialize()
        {
            if (_accountService.Account is null)
            {
                await StartAuthenticationAsync();
            }
        }

        private async void OnAccountServiceAccountUpdated(object sender, EventArgs e)
        {
            // Only a change to no account starts sign-in; updates that set an account are ignored.
            if (_accountService.Account is null)
            {
                await StartAuthenticationAsync();
            }
        }

        private async Task StartAuthenticationAsync()
        {
            // Repeats the callers' check so that the recursive retry also stops once an account
            // exists.
            if (_accountService.Account is not null)
            {
                return;
            }

#pragma warning disable IDISP004
            // The account is checked again after this delay.
            await Task.Delay(TimeSpan.FromSeconds(5.0));
#pragma warning restore IDISP004

            if (_accountService.Account is not null)
            {
                return;
            }

            Log.Debug("Account changed to null, re-authenticating the user");

            // Two triggers close together, such as Initialize and an AccountUpdated event, must
            // not open a second sign-in dialog while one is already active.
            var activeAccountWindows = _viewModelManager.ActiveViewModels.Where(x => x is AccountViewModel)
                .ToList();
            
            // Note: only show once
            if (activeAccountWindows.Count == 0)
            {
                var accountSignedIn = await _uiVisualizerService.ShowDialogAsync<AccountViewModel>();
                // A false result retries; a null result ends the attempt without retrying.
                if (accountSignedIn == false)
                {
                    // Wait, and retry
                    await Task.Delay(100);
                    // Each retry runs the whole method again, including the five-second delay, so
                    // a user who keeps declining sees the dialog again about every 5.1 seconds.
                    await StartAuthenticationAsync();
                }
            }
        }
        #endregion
    }
}
