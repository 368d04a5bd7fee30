/*
 * Print dialog window whose XAML uses a StackGrid as its layout root.
 */
namespace Brireren.Printing.Views
{
    using System.Windows;
    using Catel.Windows;
    using Catel.Windows.Controls;

    public sealed partial class PrintWindow : DataWindow
    {
        public PrintWindow()
        {
            InitializeComponent();
        }
    }
}
