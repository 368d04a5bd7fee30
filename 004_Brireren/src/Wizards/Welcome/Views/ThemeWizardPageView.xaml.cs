/*
 * Code-behind that only loads the theme wizard page's XAML layout through InitializeComponent.
 */
namespace Brireren.Wizards.Welcome.Views
{
    using Catel.Windows.Controls;

    public sealed partial class ThemeWizardPageView : UserControl
    {
        #region Constructors
        public ThemeWizardPageView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
