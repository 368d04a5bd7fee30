/*
 * Code-behind for the export filters page view; the constructor only loads the layout defined in
 * XAML.
 */
using Catel.Windows.Controls;

namespace Brireren.Wizards.ExportWorkspaces.Views
{
    public sealed partial class SelectFiltersToExportWizardPageView : UserControl
    {
        #region Constructors
        public SelectFiltersToExportWizardPageView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
