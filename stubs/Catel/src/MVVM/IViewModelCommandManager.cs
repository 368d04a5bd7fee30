// Stand-in for Catel's IViewModelCommandManager (Catel.MVVM), written for this project; holds only the members the project calls.

namespace Catel.MVVM
{
    public interface IViewModelCommandManager
    {
        void InvalidateCommands(bool force = false);
    }
}
