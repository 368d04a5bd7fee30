/*
 * Describes one entry for the tab context menu behavior as bindable dependency properties: header
 * text, command, sort position and an expert-only flag.
 */
namespace Brireren.Behaviors
{
    using System.Windows;
    using System.Windows.Input;

    public class TabContextMenuItem : DependencyObject
    {
        /// <summary>
        /// A header of "-" makes the behavior show a separator instead of a menu item.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(
            nameof(Header), typeof(string), typeof(TabContextMenuItem), new PropertyMetadata(null));

        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
            nameof(Command), typeof(ICommand), typeof(TabContextMenuItem), new PropertyMetadata(null));

        /// <summary>
        /// Entries are placed in ascending Order; the default is 0.
        /// </summary>
        public static readonly DependencyProperty OrderProperty = DependencyProperty.Register(
            nameof(Order), typeof(int), typeof(TabContextMenuItem), new PropertyMetadata(0));

        /// <summary>
        /// When true, the entry appears only while expert mode is on; the default is false.
        /// </summary>
        public static readonly DependencyProperty ShowInExpertModeOnlyProperty = DependencyProperty.Register(
            nameof(ShowInExpertModeOnly), typeof(bool), typeof(TabContextMenuItem), new PropertyMetadata(false));

        public string Header
        {
            get => (string) GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }

        /// <summary>
        /// Bound to the menu item's command; null leaves the item without a command.
        /// </summary>
        public ICommand Command
        {
            get => (ICommand) GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }
        public int Order
        {
            get => (int) GetValue(OrderProperty);
            set => SetValue(OrderProperty, value);
        }

        public bool ShowInExpertModeOnly
        {
            get => (bool) GetValue(ShowInExpertModeOnlyProperty);
            set => SetValue(ShowInExpertModeOnlyProperty, value);
        }
    }
}
