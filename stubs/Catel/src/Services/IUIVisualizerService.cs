// Stand-in for Catel's IUIVisualizerService (Catel.Services), written for this project; holds only the members the project calls.
using System;
using System.Threading.Tasks;
using Catel.MVVM;

namespace Catel.Services
{
    public interface IUIVisualizerService
    {
        void Register(Type viewModelType, Type windowType);

        Task<bool?> ShowDialogAsync(IViewModel viewModel, EventHandler<UICompletedEventArgs> completedProc = null);

        Task<bool?> ShowAsync(IViewModel viewModel, EventHandler<UICompletedEventArgs> completedProc = null);
    }

    public class UICompletedEventArgs : EventArgs
    {
        public UICompletedEventArgs(object dataContext, bool? result)
        {
            DataContext = dataContext;
            Result = result;
        }

        public object DataContext { get; }

        public bool? Result { get; }
    }
}
