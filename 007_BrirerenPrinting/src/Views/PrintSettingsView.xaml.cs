/*
 * Code-behind for the print settings control, which only loads its XAML content.
 */
namespace Brireren.Printing.Views
{
    using Catel.MVVM.Views;
    using Catel.Windows.Controls;

    public partial class PrintSettingsView : UserControl
    {
        public PrintSettingsView()
        {
            InitializeComponent();
        }
    }
}
