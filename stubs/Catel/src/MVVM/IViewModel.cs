// Stand-in for Catel's IViewModel (Catel.MVVM), written for this project; holds only the members the project calls.
using System;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Catel.MVVM
{
    public interface IViewModel : INotifyPropertyChanged
    {
        string Title { get; }

        bool IsClosed { get; }

        event EventHandler<ViewModelClosedEventArgs> Closed;

        Task InitializeViewModelAsync();

        Task<bool> SaveViewModelAsync();

        Task<bool> CancelViewModelAsync();

        Task CloseViewModelAsync(bool? result);
    }

    public class ViewModelClosedEventArgs : EventArgs
    {
        public ViewModelClosedEventArgs(IViewModel viewModel, bool? result)
        {
            ViewModel = viewModel;
            Result = result;
        }

        public IViewModel ViewModel { get; }

        public bool? Result { get; }
    }
}
