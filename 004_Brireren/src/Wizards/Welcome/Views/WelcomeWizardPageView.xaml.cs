/*
 * Code-behind that only loads the welcome wizard page's XAML layout through InitializeComponent.
 */
namespace Brireren.Wizards.Welcome.Views
{
    using Catel.Windows.Controls;

    public sealed partial class WelcomeWizardPageView : UserControl
    {
        #region Constructors
        public WelcomeWizardPageView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
