/*
 * User control for log status; the code only loads its markup.
 */
namespace Brireren.Views
{
    using Catel.Windows.Controls;

    public sealed partial class LogStatusView : UserControl
    {
        public LogStatusView()
        {
            InitializeComponent();
        }
    }
}
