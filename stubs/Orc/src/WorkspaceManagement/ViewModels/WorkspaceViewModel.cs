// Stand-in for Orc.WorkspaceManagement's workspace dialog view model, written for this project; holds only the members the project calls.
// Edits the title of the workspace; the title is written to the workspace only when the dialog is saved.
using System.Threading.Tasks;
using Catel;
using Catel.Data;
using Catel.MVVM;

namespace Orc.WorkspaceManagement.ViewModels
{
    public class WorkspaceViewModel : ViewModelBase
    {
        private readonly IWorkspace _workspace;

        public WorkspaceViewModel(IWorkspace workspace)
        {
            Argument.IsNotNull(nameof(workspace), workspace);

            _workspace = workspace;

            Title = "Workspace";
            WorkspaceTitle = workspace.Title;
        }

        public string WorkspaceTitle
        {
            get { return GetValue<string>(WorkspaceTitleProperty); }
            set { SetValue(WorkspaceTitleProperty, value); }
        }

        public static readonly PropertyData WorkspaceTitleProperty = RegisterProperty(nameof(WorkspaceTitle), typeof(string));

        protected override Task<bool> SaveAsync()
        {
            if (string.IsNullOrWhiteSpace(WorkspaceTitle))
            {
                return Task.FromResult(false);
            }

            _workspace.Title = WorkspaceTitle.Trim();

            return Task.FromResult(true);
        }
    }
}
