/*
 * Binds the "Project.Open" command to choosing a folder and loading it as a project through the
 * project manager. The command is always enabled.
 */
namespace Brireren.Commands
{
    using System.Threading.Tasks;
    using Catel;
    using Catel.MVVM;
    using Catel.Services;
    using Brireren.Controls;
    using Orc.ProjectManagement;

    public class ProjectOpenAsDirectoryCommandContainerBase : ProjectCommandContainerBase
    {
        #region Fields
        private readonly ISelectDirectoryService _selectDirectoryService;
        #endregion

        #region Constructors
        public ProjectOpenAsDirectoryCommandContainerBase(ICommandManager commandManager, IProjectManager projectManager, ISelectDirectoryService selectDirectoryService, IDispatcherService dispatcherService)
            : base("Project.Open", commandManager, projectManager, dispatcherService)
        {
            Argument.IsNotNull(() => selectDirectoryService);

            _selectDirectoryService = selectDirectoryService;
        }

        protected override bool CanExecute(object parameter)
        {
            // Enabled regardless of whether a project is already loaded.
            return true;
        }

        protected override async Task ExecuteAsync(object parameter)
        {
            var result = await _selectDirectoryService.DetermineDirectoryAsync(new DetermineDirectoryContext());
            // A cancelled dialog leaves the current project untouched.
            if (!result.Result)
            {
                return;
            }

            // The chosen folder path is passed as the project location.
            await ProjectManager.LoadAsync(result.DirectoryName);
        }
        #endregion
    }
}
