/*
 * Progress window shown during printing. Its base constructor selects custom mode, OK as the
 * default button and inline info bar messages.
 */
namespace Brireren.Printing.Views
{
    using System.Windows;
    using Catel.Windows;

    public partial class PrintProgressWindow : DataWindow
    {
        public PrintProgressWindow()
            : base(DataWindowMode.Custom, null, DataWindowDefaultButton.OK, false, InfoBarMessageControlGenerationMode.Inline, true)
        {
            InitializeComponent();
        }
    }
}    
