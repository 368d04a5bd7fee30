// Stand-in for Catel's view model factory extensions (Catel.MVVM), written for this project; holds only the members the project calls.

namespace Catel.MVVM
{
    public static class ViewModelFactoryExtensions
    {
        public static TViewModel CreateViewModel<TViewModel>(this IViewModelFactory viewModelFactory, object dataContext = null, object tag = null)
            where TViewModel : IViewModel
            => (TViewModel)viewModelFactory.CreateViewModel(typeof(TViewModel), dataContext, tag);
    }
}
