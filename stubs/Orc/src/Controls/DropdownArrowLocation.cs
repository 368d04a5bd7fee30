// Stand-in for Orc.Controls' drop-down arrow location, written for this project; holds only the members the project calls.
namespace Orc.Controls
{
    public enum DropdownArrowLocation
    {
        Left,
        Right,
        Top,
        Bottom
    }
}
