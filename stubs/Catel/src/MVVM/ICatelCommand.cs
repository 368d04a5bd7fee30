// Stand-in for Catel's ICatelCommand (Catel.MVVM), written for this project; holds only the members the project calls.
using System.Windows.Input;

namespace Catel.MVVM
{
    public interface ICatelCommand : ICommand
    {
        object Tag { get; }

        void RaiseCanExecuteChanged();
    }
}
