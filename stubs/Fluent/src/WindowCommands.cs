// Stand-in for Fluent.Ribbon's window commands, written for this project; holds only the members the project calls.
// The items a ribbon window shows in its title bar.
using System.Windows.Controls;

namespace Fluent
{
    public class WindowCommands : ItemsControl
    {
    }
}
