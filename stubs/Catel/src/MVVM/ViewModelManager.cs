// Stand-in for Catel's ViewModelManager (Catel.MVVM), written for this project; holds only the members the project calls.
// Tracks the view models that are alive (created and not yet closed).
using System.Collections.Generic;

namespace Catel.MVVM
{
    public class ViewModelManager : IViewModelManager
    {
        private static readonly List<IViewModel> Active = new List<IViewModel>();

        public IEnumerable<IViewModel> ActiveViewModels
        {
            get
            {
                lock (Active)
                {
                    return Active.ToArray();
                }
            }
        }

        internal static void Add(IViewModel viewModel)
        {
            lock (Active)
            {
                Active.Add(viewModel);
            }
        }

        internal static void Remove(IViewModel viewModel)
        {
            lock (Active)
            {
                Active.Remove(viewModel);
            }
        }
    }
}
