// Stand-in for Orc.LicenseManager's licence window, written for this project: a plain window with the licence
// information, the state of the installed licence and a box to enter a licence; OK validates and keeps the entered
// licence (refused here, with the reasons shown), Cancel closes.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Catel.Windows;

namespace Orc.LicenseManager.Views
{
    public class LicenseWindow : DataWindow
    {
        public LicenseWindow()
        {
            var text = new TextBlock { TextWrapping = TextWrapping.Wrap };
            text.SetBinding(TextBlock.TextProperty, new Binding("LicenseInfo.Text"));
            var status = new TextBlock { Margin = new Thickness(0, 6, 0, 6) };
            status.SetBinding(TextBlock.TextProperty, new Binding("Status"));
            var license = new TextBox { AcceptsReturn = true, TextWrapping = TextWrapping.Wrap, Height = 120, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
            license.SetBinding(TextBox.TextProperty, new Binding("License") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            var validationMessage = new TextBlock { TextWrapping = TextWrapping.Wrap };
            validationMessage.SetBinding(TextBlock.TextProperty, new Binding("ValidationMessage"));

            Content = new StackPanel { Margin = new Thickness(6), Width = 500, Children = { text, status, license, validationMessage } };
        }
    }
}
