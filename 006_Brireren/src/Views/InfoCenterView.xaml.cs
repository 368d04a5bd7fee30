/*
 * Code-behind for the info center view, a Catel user control that only loads its XAML-defined
 * content.
 */
namespace Brireren.Views
{
    using Catel.Windows.Controls;

    /// <summary>
    /// Interaction logic for InfoCenterView.xaml
    /// </summary>
    public partial class InfoCenterView : UserControl
    {
        public InfoCenterView()
        {
            InitializeComponent();
        }
    }
}
