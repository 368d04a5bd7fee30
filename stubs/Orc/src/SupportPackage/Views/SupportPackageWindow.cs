// Stand-in for Orc.SupportPackage's support package window, written for this project: a plain window with the package
// file name and the parts the user may include; Create writes the package and closes, Cancel closes without one.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Catel.Windows;

namespace Orc.SupportPackage.Views
{
    public class SupportPackageWindow : DataWindow
    {
        public SupportPackageWindow()
            : base(DataWindowMode.Custom)
        {
            AddCustomButton(new DataWindowButton("Create", "CreateSupportPackage"));
            AddCustomButton(DataWindowButton.FromAsync("Cancel", OnCancelExecuteAsync, OnCancelCanExecute));

            var fileName = new TextBox { MinWidth = 400 };
            fileName.SetBinding(TextBox.TextProperty, new Binding("FileName") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

            var artifact = new FrameworkElementFactory(typeof(CheckBox));
            artifact.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IncludeInSupportPackage"));
            artifact.SetBinding(ContentControl.ContentProperty, new Binding("Title"));
            var artifacts = new ItemsControl { Margin = new Thickness(0, 6, 0, 0), ItemTemplate = new DataTemplate { VisualTree = artifact } };
            artifacts.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Artifacts"));

            Content = new StackPanel { Margin = new Thickness(6), Children = { new TextBlock { Text = "File name" }, fileName, artifacts } };
        }
    }
}
