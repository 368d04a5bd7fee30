/*
 * Code-behind that only loads the licence agreement page's XAML layout through
 * InitializeComponent.
 */
namespace Brireren.Wizards.Welcome.Views
{
    using Catel.Windows.Controls;

    public sealed partial class EulaWizardPageView : UserControl
    {
        #region Constructors
        public EulaWizardPageView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
