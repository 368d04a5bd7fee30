// Stand-in for Orchestra's keyboard mappings view (Orchestra.Views), written for this project; holds only the members the project calls.
// Shown by the UI visualizer for KeyboardMappingsCustomizationViewModel: a list of command names and their gestures.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Orchestra.Views
{
    public class KeyboardMappingsCustomizationView : UserControl
    {
        public KeyboardMappingsCustomizationView()
        {
            var gridView = new GridView();
            gridView.Columns.Add(new GridViewColumn { Header = "Command", DisplayMemberBinding = new Binding("CommandName"), Width = 300 });
            gridView.Columns.Add(new GridViewColumn { Header = "Shortcut", DisplayMemberBinding = new Binding("InputGesture"), Width = 150 });

            var listView = new ListView { View = gridView, MaxHeight = 600, Margin = new Thickness(8) };
            listView.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("KeyboardMappings"));

            Content = listView;
        }
    }
}
