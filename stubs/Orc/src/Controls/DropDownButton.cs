// Stand-in for Orc.Controls' drop-down button, written for this project; holds only the members the project calls.
// A toggle button showing its Header; checking it opens the DropDown menu below it, and closing the menu unchecks it.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Orc.Controls
{
    public class DropDownButton : ToggleButton
    {
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(nameof(Header), typeof(object),
            typeof(DropDownButton), new PropertyMetadata(null, (sender, e) => ((DropDownButton)sender).SetCurrentValue(ContentProperty, e.NewValue)));

        public static readonly DependencyProperty DropDownProperty = DependencyProperty.Register(nameof(DropDown), typeof(ContextMenu),
            typeof(DropDownButton), new PropertyMetadata(null, (sender, e) => ((DropDownButton)sender).OnDropDownChanged((ContextMenu)e.OldValue, (ContextMenu)e.NewValue)));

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

        protected override void OnChecked(RoutedEventArgs e)
        {
            base.OnChecked(e);

            var dropDown = DropDown;
            if (dropDown is null)
            {
                SetCurrentValue(IsCheckedProperty, false);
                return;
            }

            dropDown.PlacementTarget = this;
            dropDown.Placement = PlacementMode.Bottom;
            dropDown.SetCurrentValue(ContextMenu.IsOpenProperty, true);
        }

        private void OnDropDownChanged(ContextMenu oldDropDown, ContextMenu newDropDown)
        {
            if (oldDropDown is not null)
            {
                oldDropDown.Closed -= OnDropDownClosed;
            }

            if (newDropDown is not null)
            {
                newDropDown.Closed += OnDropDownClosed;
            }
        }

        private void OnDropDownClosed(object sender, RoutedEventArgs e) => SetCurrentValue(IsCheckedProperty, false);
    }
}
