// Stand-in for Orchestra's view activation service (Orchestra.Services), written for this project; holds only the members the project calls.
using System.Threading.Tasks;
using Catel.MVVM;

namespace Orchestra.Services
{
    public interface IViewActivationService
    {
        Task ActivateOrShowAsync<TViewModel>()
            where TViewModel : IViewModel;
    }
}
