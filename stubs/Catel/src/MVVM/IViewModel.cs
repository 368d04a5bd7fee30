// Stand-in for Catel's IViewModel (Catel.MVVM), written for this project; holds only the members the project calls.
using System.ComponentModel;
using System.Threading.Tasks;

namespace Catel.MVVM
{
    public interface IViewModel : INotifyPropertyChanged
    {
        string Title { get; }

        bool IsClosed { get; }

        Task InitializeViewModelAsync();

        Task<bool> SaveAndCloseViewModelAsync();

        Task<bool> CancelAndCloseViewModelAsync();

        Task CloseViewModelAsync(bool? result);
    }
}
