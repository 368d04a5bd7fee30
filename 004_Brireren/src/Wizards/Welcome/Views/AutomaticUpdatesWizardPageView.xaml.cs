/*
 * Code-behind that only loads the automatic updates wizard page's XAML layout through
 * InitializeComponent.
 */
namespace Brireren.Wizards.Welcome.Views
{
    using Catel.Windows.Controls;
    using Brireren.Services;

    public sealed partial class AutomaticUpdatesWizardPageView : UserControl
    {
        #region Constructors
        public AutomaticUpdatesWizardPageView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
