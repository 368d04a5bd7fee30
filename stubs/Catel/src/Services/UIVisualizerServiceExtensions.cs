// Stand-in for Catel's UI visualizer extensions (Catel.Services), written for this project; holds only the members the project calls.
using System;
using System.Threading.Tasks;
using Catel.IoC;
using Catel.MVVM;

namespace Catel.Services
{
    public static class UIVisualizerServiceExtensions
    {
        public static void Register<TViewModel, TView>(this IUIVisualizerService uiVisualizerService)
            => uiVisualizerService.Register(typeof(TViewModel), typeof(TView));

        public static Task<bool?> ShowDialogAsync<TViewModel>(this IUIVisualizerService uiVisualizerService, object model = null, EventHandler<UICompletedEventArgs> completedProc = null)
            where TViewModel : IViewModel
        {
            var viewModelFactory = ServiceLocator.Default.ResolveType<IViewModelFactory>();
            var viewModel = viewModelFactory.CreateViewModel(typeof(TViewModel), model);
            return uiVisualizerService.ShowDialogAsync(viewModel, completedProc);
        }

        public static Task<bool?> ShowAsync<TViewModel>(this IUIVisualizerService uiVisualizerService, object model = null, EventHandler<UICompletedEventArgs> completedProc = null)
            where TViewModel : IViewModel
        {
            var viewModelFactory = ServiceLocator.Default.ResolveType<IViewModelFactory>();
            var viewModel = viewModelFactory.CreateViewModel(typeof(TViewModel), model);
            return uiVisualizerService.ShowAsync(viewModel, completedProc);
        }
    }
}
