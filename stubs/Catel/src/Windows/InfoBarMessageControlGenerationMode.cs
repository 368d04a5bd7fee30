// Stand-in for Catel's InfoBarMessageControlGenerationMode (Catel.Windows), written for this project; holds only the
// members the project calls. The stand-in window shows no info bar.
namespace Catel.Windows
{
    public enum InfoBarMessageControlGenerationMode
    {
        None,
        Inline,
        Overlay
    }
}
