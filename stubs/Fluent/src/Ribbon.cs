// Stand-in for Fluent.Ribbon's ribbon, written for this project; holds only the members the project calls.
// A plain WPF control: the tool bar items sit in a panel beside the ribbon's content.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace Fluent
{
    public class Ribbon : ContentControl
    {
        public static readonly DependencyProperty IsMinimizedProperty = DependencyProperty.Register(nameof(IsMinimized), typeof(bool), typeof(Ribbon), new PropertyMetadata(false));

        public static readonly DependencyProperty MenuProperty = DependencyProperty.Register(nameof(Menu), typeof(UIElement), typeof(Ribbon), new PropertyMetadata(null));

        public bool IsMinimized
        {
            get => (bool)GetValue(IsMinimizedProperty);
            set => SetValue(IsMinimizedProperty, value);
        }

        public UIElement Menu
        {
            get => (UIElement)GetValue(MenuProperty);
            set => SetValue(MenuProperty, value);
        }

        public ObservableCollection<UIElement> ToolBarItems { get; } = new ObservableCollection<UIElement>();
    }
}
