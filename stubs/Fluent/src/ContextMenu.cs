// Stand-in for Fluent.Ribbon's ContextMenu, written for this project; holds only the members the project calls.
namespace Fluent
{
    public class ContextMenu : System.Windows.Controls.ContextMenu
    {
    }
}
