/*
 * Gives the view four commands that each forward to the user data service. They open the
 * application data folder, back up user data, reset filters and reset workspaces. Opening the
 * folder and the backup both use Catel's UserRoaming application data target. The view model keeps
 * no state beyond the service reference.
 */
namespace Brireren.ViewModels
{
    using System;
    using System.Threading.Tasks;
    using Catel;
    using Catel.Data;
    using Catel.MVVM;
    using Brireren.Services;

    /// <summary>
    /// UserControl view model.
    /// </summary>
    public class ManageUserDataViewModel : ViewModelBase
    {
        #region Interface
        private readonly IManageUserDataService _manageUserDataService;

        /// <summary>
        /// Initializes a new instance of the <see cref="ManageUserDataViewModel" /> class.
        /// </summary>
        /// <exception cref="ArgumentNullException">The <paramref name="manageUserDataService"/> is <c>null</c>.</exception>
        public ManageUserDataViewModel(IManageUserDataService manageUserDataService)
        {
            Argument.IsNotNull(() => manageUserDataService);

            _manageUserDataService = manageUserDataService;

            // None of the commands has a can-execute check, so all four are always available.
            OpenApplicationDataDirectory = new TaskCommand(OnOpenApplicationDataDirectoryExecuteAsync);
            BackupUserData = new TaskCommand(OnBackupUserDataExecuteAsync);
            ResetFilters = new TaskCommand(OnResetFiltersExecuteAsync);
            ResetWorkspaces = new TaskCommand(OnResetWorkspacesExecuteAsync);
			}
        #endregion

        #region Properties
        /// <summary>
        /// Gets the OpenApplicationDataDirectory command.
        /// </summary>
        public TaskCommand OpenApplicationDataDirectory { get; private set; }

        /// <summary>
        /// Gets the BackupUserData command.
        /// </summary>
        public TaskCommand BackupUserData { get; private set; }

        /// <summary>
        /// Gets the ResetFilters command.
        /// </summary>
        public TaskCommand ResetFilters { get; private set; }

        /// <summary>
        /// Gets the ResetWorkspaces command.
        /// </summary>
        public TaskCommand ResetWorkspaces { get; private set; }
        #endregion

        #region Methods
        /// <summary>
        /// OnExecuteAsync is called when the command is executed.
        /// </summary>
        /// <returns>The task.</returns>
        private async Task OnOpenApplicationDataDirectoryExecuteAsync()
        {
            // Calls the service synchronously, so the method's task is already complete when it
            // returns.
            _manageUserDataService.OpenApplicationDataDirectory(Catel.IO.ApplicationDataTarget.UserRoaming);
        }

        /// <summary>
        /// OnExecuteAsync is called when the command is executed.
        /// </summary>
        /// <returns>The task.</returns>
        private async Task OnBackupUserDataExecuteAsync()
        {
            // Uses the same UserRoaming target as the folder command, so the backup covers the
            // folder that command opens.
            await _manageUserDataService.BackupUserDataAsync(Catel.IO.ApplicationDataTarget.UserRoaming);
        }

        /// <summary>
        /// OnExecuteAsync is called when the command is executed.
        /// </summary>
        /// <returns>The task.</returns>
        private async Task OnResetFiltersExecuteAsync()
        {
            // Awaiting the service keeps the command executing until the reset has finished.
            await _manageUserDataService.ResetFiltersAsync();
        }

        /// <summary>
        /// OnExecuteAsync is called when the command is executed.
        /// </summary>
        /// <returns>The task.</returns>
        private async Task OnResetWorkspacesExecuteAsync()
        {
            // Same pattern as ResetFilters, this time for workspaces.
            await _manageUserDataService.ResetWorkspacesAsync();
        }
        #endregion
    }
}
