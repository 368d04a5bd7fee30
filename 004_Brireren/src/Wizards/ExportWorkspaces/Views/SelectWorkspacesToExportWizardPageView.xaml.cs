/*
 * Code-behind for the export workspaces page view; the constructor only loads the layout defined
 * in XAML.
 */
using Catel.Windows.Controls;

namespace Brireren.Wizards.ExportWorkspaces.Views
{
    public sealed partial class SelectWorkspacesToExportWizardPageView : UserControl
    {
        #region Constructors
        public SelectWorkspacesToExportWizardPageView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
