/*
 * Code-behind for the workspace selection view; it only builds the layout defined in XAML.
 */
namespace Brireren.Wizards.ImportWorkspaces.Views
{
    using Catel.Windows.Controls;
    using Brireren.Wizards.ImportWorkspaces.ViewModels;

    public sealed partial class SelectWorkspacesToImportWizardPageView : UserControl
    {
        public SelectWorkspacesToImportWizardPageView()
        {
            InitializeComponent();
        }
    }
}
