/*
 * Code-behind that only loads the file association wizard page's XAML layout through
 * InitializeComponent.
 */
namespace Brireren.Wizards.Welcome.Views
{
    using Catel.Windows.Controls;

    public sealed partial class FileAssociationWizardPageView : UserControl
    {
        #region Constructors
        public FileAssociationWizardPageView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
