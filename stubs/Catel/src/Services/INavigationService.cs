// Stand-in for Catel's INavigationService (Catel.Services), written for this project; holds only the members the project calls.
namespace Catel.Services
{
    public interface INavigationService
    {
        bool CloseApplication();
    }
}
