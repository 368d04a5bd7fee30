/*
 * Code-behind that only loads the licence wizard page's XAML layout through InitializeComponent.
 */
namespace Brireren.Wizards.Welcome.Views
{
    using Catel.Windows.Controls;

    public sealed partial class LicenseWizardPageView : UserControl
    {
        #region Constructors
        public LicenseWizardPageView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
