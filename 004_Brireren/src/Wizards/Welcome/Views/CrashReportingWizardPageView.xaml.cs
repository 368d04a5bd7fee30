/*
 * Code-behind that only loads the crash reporting wizard page's XAML layout through
 * InitializeComponent.
 */
namespace Brireren.Wizards.Welcome.Views
{
    using Catel.Windows.Controls;

    public sealed partial class CrashReportingWizardPageView : UserControl
    {
        #region Constructors
        public CrashReportingWizardPageView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
