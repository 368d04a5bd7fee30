// Stand-in for Orchestra's system info view (Orchestra.Views), written for this project; holds only the members the project calls.
// Shown by the UI visualizer for SystemInfoViewModel: a list of names and values.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Orchestra.Views
{
    public class SystemInfoView : UserControl
    {
        public SystemInfoView()
        {
            var gridView = new GridView();
            gridView.Columns.Add(new GridViewColumn { Header = "Name", DisplayMemberBinding = new Binding("Name"), Width = 250 });
            gridView.Columns.Add(new GridViewColumn { Header = "Value", DisplayMemberBinding = new Binding("Value"), Width = 400 });

            var listView = new ListView { View = gridView, MaxHeight = 600, Margin = new Thickness(8) };
            listView.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("SystemInfo"));

            Content = listView;
        }
    }
}
