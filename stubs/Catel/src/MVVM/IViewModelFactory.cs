// Stand-in for Catel's IViewModelFactory (Catel.MVVM), written for this project; holds only the members the project calls.
using System;

namespace Catel.MVVM
{
    public interface IViewModelFactory
    {
        IViewModel CreateViewModel(Type viewModelType, object dataContext, object tag = null);
    }
}
