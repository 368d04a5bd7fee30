// Stand-in for Orc.Controls' drop-down button, written for this project; holds only the members the project calls.
// A button that shows its Header next to an arrow and opens its DropDown context menu below itself when clicked.
// With ShowDefaultButton the header part acts as a plain button (Click/Command) and only the arrow opens the menu.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace Orc.Controls
{
    public class DropDownButton : Button
    {
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(nameof(Header), typeof(object),
            typeof(DropDownButton), new PropertyMetadata(null));

        public static readonly DependencyProperty DropDownProperty = DependencyProperty.Register(nameof(DropDown), typeof(ContextMenu),
            typeof(DropDownButton), new PropertyMetadata(null));

        public static readonly DependencyProperty ShowDefaultButtonProperty = DependencyProperty.Register(nameof(ShowDefaultButton), typeof(bool),
            typeof(DropDownButton), new PropertyMetadata(false));

        public static readonly DependencyProperty ArrowLocationProperty = DependencyProperty.Register(nameof(ArrowLocation), typeof(DropdownArrowLocation),
            typeof(DropDownButton), new PropertyMetadata(DropdownArrowLocation.Right, (sender, e) => ((DropDownButton)sender).UpdateArrowDock()));

        public static readonly DependencyProperty ArrowMarginProperty = DependencyProperty.Register(nameof(ArrowMargin), typeof(Thickness),
            typeof(DropDownButton), new PropertyMetadata(default(Thickness)));

        private readonly TextBlock _arrow;
        private bool _arrowPressed;

        public DropDownButton()
        {
            _arrow = new TextBlock { Text = "\u25BE", VerticalAlignment = VerticalAlignment.Center };
            _arrow.SetBinding(MarginProperty, new Binding(nameof(ArrowMargin)) { Source = this });

            var header = new ContentPresenter();
            header.SetBinding(ContentPresenter.ContentProperty, new Binding(nameof(Header)) { Source = this });

            var dockPanel = new DockPanel();
            dockPanel.Children.Add(_arrow);
            dockPanel.Children.Add(header);
            Content = dockPanel;

            UpdateArrowDock();
        }

        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public ContextMenu DropDown
        {
            get { return (ContextMenu)GetValue(DropDownProperty); }
            set { SetValue(DropDownProperty, value); }
        }

        public bool ShowDefaultButton
        {
            get { return (bool)GetValue(ShowDefaultButtonProperty); }
            set { SetValue(ShowDefaultButtonProperty, value); }
        }

        public DropdownArrowLocation ArrowLocation
        {
            get { return (DropdownArrowLocation)GetValue(ArrowLocationProperty); }
            set { SetValue(ArrowLocationProperty, value); }
        }

        public Thickness ArrowMargin
        {
            get { return (Thickness)GetValue(ArrowMarginProperty); }
            set { SetValue(ArrowMarginProperty, value); }
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            _arrowPressed = e.OriginalSource is DependencyObject source && (ReferenceEquals(source, _arrow) || _arrow.IsAncestorOf(source));

            base.OnPreviewMouseLeftButtonDown(e);
        }

        protected override void OnClick()
        {
            var arrowPressed = _arrowPressed;
            _arrowPressed = false;

            if (ShowDefaultButton && !arrowPressed)
            {
                base.OnClick();
                return;
            }

            var dropDown = DropDown;
            if (dropDown is null)
            {
                return;
            }

            dropDown.PlacementTarget = this;
            dropDown.Placement = PlacementMode.Bottom;
            dropDown.SetCurrentValue(ContextMenu.IsOpenProperty, true);
        }

        private void UpdateArrowDock()
        {
            var dock = ArrowLocation switch
            {
                DropdownArrowLocation.Left => Dock.Left,
                DropdownArrowLocation.Top => Dock.Top,
                DropdownArrowLocation.Bottom => Dock.Bottom,
                _ => Dock.Right
            };

            DockPanel.SetDock(_arrow, dock);
        }
    }
}
