/*
 * User control for licence status; the code only loads its markup.
 */
namespace Brireren.Views
{
    using Catel.Windows.Controls;

    public partial class LicenseStatusView : UserControl
    {
        public LicenseStatusView()
        {
            InitializeComponent();
        }
    }
}
