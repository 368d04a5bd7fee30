// Stand-in for Catel's IViewModelManager (Catel.MVVM), written for this project; holds only the members the project calls.
using System.Collections.Generic;

namespace Catel.MVVM
{
    public interface IViewModelManager
    {
        IEnumerable<IViewModel> ActiveViewModels { get; }
    }
}
