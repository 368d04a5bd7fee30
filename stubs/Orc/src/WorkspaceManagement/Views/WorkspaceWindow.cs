// Stand-in for Orc.WorkspaceManagement's workspace window, written for this project: a plain window that edits the
// title of the workspace; OK saves it to the workspace, Cancel leaves the workspace as it was.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Catel.Windows;

namespace Orc.WorkspaceManagement.Views
{
    public class WorkspaceWindow : DataWindow
    {
        public WorkspaceWindow()
        {
            var title = new TextBox { MinWidth = 300 };
            title.SetBinding(TextBox.TextProperty, new Binding("WorkspaceTitle") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

            Content = new StackPanel { Margin = new Thickness(6), Children = { new TextBlock { Text = "Title" }, title } };
        }
    }
}
