// Stand-in for Fluent.Ribbon's split button, written for this project; holds only the members the project calls.
namespace Fluent
{
    public class SplitButton : DropDownButton
    {
    }
}
