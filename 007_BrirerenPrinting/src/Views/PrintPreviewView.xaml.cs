/*
 * Code-behind for the print preview control, whose pages sit in an ItemsControl inside a
 * ScrollViewer. The static constructor has Catel detect which view properties to subscribe to.
 */
namespace Brireren.Printing.Views
{
    using System.Windows;
    using Catel.MVVM.Views;
    using Catel.Windows.Controls;

    public partial class PrintPreviewView : UserControl
    {
        static PrintPreviewView()
        {
            typeof(PrintPreviewView).AutoDetectViewPropertiesToSubscribe();
        }
        
        public PrintPreviewView()
        {
            InitializeComponent();
        }
    }
}    
