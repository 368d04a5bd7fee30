// Stand-in for Fluent.Ribbon's MenuItem, written for this project; holds only the members the project calls.
namespace Fluent
{
    public class MenuItem : System.Windows.Controls.MenuItem
    {
    }
}
