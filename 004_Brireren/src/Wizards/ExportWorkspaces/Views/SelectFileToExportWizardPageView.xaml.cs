/*
 * Code-behind for the export file page view; the constructor only loads the layout defined in
 * XAML.
 */
using Catel.Windows.Controls;

namespace Brireren.Wizards.ExportWorkspaces.Views
{
    public sealed partial class SelectFileToExportWizardPageView : UserControl
    {
        #region Constructors
        public SelectFileToExportWizardPageView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
