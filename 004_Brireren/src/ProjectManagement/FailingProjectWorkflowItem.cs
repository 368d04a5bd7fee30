/*
 * Turns failed project loads, refreshes and saves into user dialogs. Load and refresh failures are
 * reported only when the validation context has no errors. Their message adds a shared list of
 * possible causes and the key gesture bound to the "Logging.ShowLogViewer" command. A failed load
 * of a location found in the recently used list becomes a Yes/No question offering to drop that
 * entry. Any other failed load, a failed refresh or a failed save shows an error box through the
 * dispatcher service. Each handler first awaits the base implementation before doing its own work.
 */
namespace Brireren.ProjectManagement
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;

    using Catel;
    using Catel.Data;
    using Catel.MVVM;
    using Catel.Services;

    using Orc.ProjectManagement;
    using Orchestra.Services;

    using Task = System.Threading.Tasks.Task;

    public class FailingProjectWorkflowItem : ProjectManagerWorkflowItemBase
    {
        #region Fields
        /// <summary>
        /// Used to show error boxes on the dispatcher thread, because the failure callbacks can
        /// arrive on a background thread.
        /// </summary>
        private readonly IDispatcherService _dispatcherService;
        private readonly IRecentlyUsedItemsService _recentlyUsedItemsService;
        private readonly ICommandManager _commandManager;
        private readonly IMessageService _messageService;
        #endregion

        #region Constructors
        public FailingProjectWorkflowItem(IMessageService messageService, IDispatcherService dispatcherService, IRecentlyUsedItemsService recentlyUsedItemsService, ICommandManager commandManager)
        {
            Argument.IsNotNull(() => messageService);
            Argument.IsNotNull(() => dispatcherService);
            Argument.IsNotNull(() => recentlyUsedItemsService);
            Argument.IsNotNull(() => commandManager);

            _messageService = messageService;
            _dispatcherService = dispatcherService;
            _recentlyUsedItemsService = recentlyUsedItemsService;
            _commandManager = commandManager;
        }
        #endregion

        #region Methods
        public override async Task LoadingFailedAsync(string location, Exception exception, IValidationContext validationContext)
        {
            await base.LoadingFailedAsync(location, exception, validationContext);

            // validationContext is read without a null check, so callers must pass one. When it
            // already has errors, nothing is shown and the method returns.
            if (validationContext.HasErrors)
            {
                return;
            }

            // Read on every failure, so the text shows whatever gesture is bound to the log viewer
            // command at that moment.
            var logViewerInputGesture = _commandManager.GetInputGesture("Logging.ShowLogViewer");

            var debuggingSuffix = $@"{Environment.NewLine}{Environment.NewLine}Possible causes:{Environment.NewLine}- A project file is open in Excel{Environment.NewLine}- One or more project files are missing{Environment.NewLine}- A project file has bad data{Environment.NewLine}{Environment.NewLine} Please check the logs ({logViewerInputGesture}) for more details";

            // Entries match when their Name equals the location, ignoring case. Only the first
            // match is considered, so any duplicate entries after it stay in the list.
            var recentlyUsedItem = _recentlyUsedItemsService.Items.FirstOrDefault(x => x.Name.EqualsIgnoreCase(location));
            if (recentlyUsedItem != null)
            {
                var message = $@"Failed to load project from the following location:{Environment.NewLine}'{location}'.{debuggingSuffix}{Environment.NewLine}{Environment.NewLine}Would you like to remove it from the recently used list?";

                // Only a Yes answer removes the entry; any other result leaves the recently used
                // list unchanged.
                var messageResult = await _messageService.ShowAsync(message, "Remove from recently used items?", MessageButton.YesNo).ConfigureAwait(false);
                if (messageResult == MessageResult.Yes)
                {
                    _recentlyUsedItemsService.RemoveItem(recentlyUsedItem);
                }
            }
            else
            {
                // Without a recently used entry there is nothing to remove, so a plain error
                // message is shown instead of a question.
                var message = $@"Failed to load project from the following location:{Environment.NewLine}'{location}'{debuggingSuffix}";

                // Note: we are on a background thread, to prevent any freezes, we must ensure to only show a messagebox on the main thread
                await _dispatcherService.InvokeAsync(() => _messageService.ShowErrorAsync(message)).Unwrap().ConfigureAwait(false);
            }
        }

        public override async Task RefreshingFailedAsync(IProject project, Exception exception, IValidationContext validationContext)
        {
            await base.RefreshingFailedAsync(project, exception, validationContext);

            if (validationContext.HasErrors)
            {
                return;
            }

            var location = project.Location;
            var logViewerInputGesture = _commandManager.GetInputGesture("Logging.ShowLogViewer");

            var debuggingSuffix = $@"{Environment.NewLine}{Environment.NewLine}Possible causes:{Environment.NewLine}- A project file is open in Excel{Environment.NewLine}- One or more project files are missing{Environment.NewLine}- A project file has bad data{Environment.NewLine}{Environment.NewLine} Please check the logs ({logViewerInputGesture}) for more details";

            // Refresh failures reuse the causes text but never offer removal from the recently
            // used list.
            var message = $@"Failed to refresh project from the following location:{Environment.NewLine}'{location}'{debuggingSuffix}";
            await _dispatcherService.InvokeAsync(() => _messageService.ShowErrorAsync(message)).Unwrap().ConfigureAwait(false);
        }

        public override async Task SavingFailedAsync(IProject project, Exception exception, IValidationContext validationContext)
        {
            await base.SavingFailedAsync(project, exception, validationContext);

            // Unlike load and refresh, save failures skip the validation check, so a message
            // appears for every failed save.
            var error = $"Failed to save the file to the following location:\n\n{project.Location}\n\nThis should not happen. Please contact support with the file you are currently trying to save if possible.";

            await _dispatcherService.InvokeAsync(() => _messageService.ShowErrorAsync(error)).Unwrap();
        }
        #endregion
    }
}
