// Stand-in for Fluent.Ribbon's split button, written for this project; holds only the members the project calls.
// A click on the header runs the button's command; the arrow at its right end opens the drop-down.
using System.Windows.Input;

namespace Fluent
{
    public class SplitButton : DropDownButton
    {
        private const double ArrowWidth = 16;

        // The drop-down stays usable when the header's command cannot run (a menu item would follow its command).
        protected override bool IsEnabledCore => true;

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Clicks in the drop-down (outside the header) and on the arrow are the menu item's.
            var position = e.GetPosition(this);
            if (!e.Handled && HasItems && position.X >= 0 && position.X < ActualWidth - ArrowWidth && position.Y >= 0 && position.Y <= ActualHeight)
            {
                e.Handled = true;
                if (Command?.CanExecute(CommandParameter) == true)
                {
                    Command.Execute(CommandParameter);
                }

                return;
            }

            base.OnMouseLeftButtonDown(e);
        }
    }
}
