// Stand-in for Catel's DataWindowMode (Catel.Windows), written for this project; holds only the members the project calls.
namespace Catel.Windows
{
    public enum DataWindowMode
    {
        OkCancel,
        OkCancelApply,
        Close,
        Custom
    }
}
