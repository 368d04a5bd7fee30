/*
 * Code-behind that only loads the account wizard page's XAML layout through InitializeComponent.
 */
namespace Brireren.Wizards.Welcome.Views
{
    using Catel.Windows.Controls;

    public partial class AccountWizardPageView : UserControl
    {
        #region Constructors
        public AccountWizardPageView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
