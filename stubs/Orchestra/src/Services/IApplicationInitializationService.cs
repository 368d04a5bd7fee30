// Stand-in for Orchestra's application initialization service, written for this project; holds only the members the project calls.
using System.Threading.Tasks;

namespace Orchestra.Services
{
    public interface IApplicationInitializationService
    {
        bool ShowSplashScreen { get; }

        bool ShowShell { get; }

        Task InitializeBeforeShowingSplashScreenAsync();

        Task InitializeBeforeCreatingShellAsync();

        Task InitializeAfterCreatingShellAsync();

        Task InitializeBeforeShowingShellAsync();

        Task InitializeAfterShowingShellAsync();
    }
}
