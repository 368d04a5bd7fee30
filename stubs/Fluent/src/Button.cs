// Stand-in for Fluent.Ribbon's Button, written for this project; holds only the members the project calls.
namespace Fluent
{
    public class Button : System.Windows.Controls.Button
    {
    }
}
