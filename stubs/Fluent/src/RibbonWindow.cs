// Stand-in for Fluent.Ribbon's ribbon window, written for this project; holds only the members the project calls.
using System.Windows;

namespace Fluent
{
    public class RibbonWindow : Window
    {
        public static readonly DependencyProperty WindowCommandsProperty = DependencyProperty.Register(nameof(WindowCommands), typeof(WindowCommands),
            typeof(RibbonWindow), new PropertyMetadata(null));

        /// <summary>
        /// The title-bar commands; the stand-in window has no template of its own to place them in.
        /// </summary>
        public WindowCommands WindowCommands
        {
            get { return (WindowCommands)GetValue(WindowCommandsProperty); }
            set { SetValue(WindowCommandsProperty, value); }
        }
    }
}
