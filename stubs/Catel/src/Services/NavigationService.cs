// Stand-in for Catel's NavigationService (Catel.Services), written for this project; holds only the members the project calls.
// Closing the application closes the main window (its Closing handlers may cancel); without one the application shuts down.
using System.Windows;

namespace Catel.Services
{
    public class NavigationService : INavigationService
    {
        private readonly IDispatcherService _dispatcherService;

        public NavigationService(IDispatcherService dispatcherService)
        {
            Argument.IsNotNull(nameof(dispatcherService), dispatcherService);

            _dispatcherService = dispatcherService;
        }

        public bool CloseApplication()
        {
            var closed = false;
            _dispatcherService.Invoke(() => closed = Close());
            return closed;
        }

        private static bool Close()
        {
            var application = Application.Current;
            if (application is null)
            {
                return false;
            }

            var mainWindow = application.MainWindow;
            if (mainWindow is null)
            {
                application.Shutdown();
                return true;
            }

            mainWindow.Close();
            return !mainWindow.IsVisible;
        }
    }
}
