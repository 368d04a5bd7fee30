// Stand-in for Catel's DataWindow options (Catel.Windows), written for this project; holds only the members the project calls.
namespace Catel.Windows
{
    public enum DataWindowMode
    {
        OkCancel,
        OkCancelApply,
        Close,
        Custom
    }

    public enum DataWindowDefaultButton
    {
        OK,
        Apply,
        Close,
        None
    }

    public enum InfoBarMessageControlGenerationMode
    {
        None,
        Inline,
        Overlay
    }
}
