/*
 * Code-behind for the package-file selection view; it only loads the XAML-defined layout.
 */
namespace Brireren.Wizards.ImportWorkspaces.Views
{
    using Catel.Windows.Controls;
    using Brireren.Wizards.ImportWorkspaces.ViewModels;

    public sealed partial class SelectFileToImportWizardPageView : UserControl
    {
        public SelectFileToImportWizardPageView()
        {
            InitializeComponent();
        }
    }
}
