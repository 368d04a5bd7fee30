// Stand-in for Fluent.Ribbon's drop-down button, written for this project; holds only the members the project calls.
namespace Fluent
{
    public class DropDownButton : MenuItem
    {
    }
}
