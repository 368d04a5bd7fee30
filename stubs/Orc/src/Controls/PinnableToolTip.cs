// Stand-in for Orc.Controls' pinnable tooltip, written for this project; holds only the members the project calls.
using System.Windows.Controls;

namespace Orc.Controls
{
    public class PinnableToolTip : ContentControl
    {
        public bool IsOpen { get; private set; }

        public void Hide()
        {
            IsOpen = false;
            Visibility = System.Windows.Visibility.Collapsed;
        }
    }
}
