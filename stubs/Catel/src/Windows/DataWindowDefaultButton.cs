// Stand-in for Catel's DataWindowDefaultButton (Catel.Windows), written for this project; holds only the members the project calls.
namespace Catel.Windows
{
    public enum DataWindowDefaultButton
    {
        OK,
        Apply,
        Close,
        None
    }
}
