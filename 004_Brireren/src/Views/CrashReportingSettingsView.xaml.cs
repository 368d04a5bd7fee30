/*
 * User control for crash reporting settings; the code only loads its markup.
 */
namespace Brireren.Views
{
    using Catel.Windows.Controls;

    public partial class CrashReportingSettingsView : UserControl
    {
        public CrashReportingSettingsView()
        {
            InitializeComponent();
        }
    }
}
