// Stand-in for Orc.FilterBuilder's filter window, written for this project: a plain window that edits the title of the
// filter scheme; OK saves it to the scheme, Cancel leaves the scheme as it was.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Catel.Windows;

namespace Orc.FilterBuilder.Views
{
    public class EditFilterWindow : DataWindow
    {
        public EditFilterWindow()
        {
            var title = new TextBox { MinWidth = 300 };
            title.SetBinding(TextBox.TextProperty, new Binding("FilterSchemeTitle") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

            Content = new StackPanel { Margin = new Thickness(6), Children = { new TextBlock { Text = "Title" }, title } };
        }
    }
}
