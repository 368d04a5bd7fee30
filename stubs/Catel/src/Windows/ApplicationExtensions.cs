// Stand-in for Catel's application helpers (Catel.Windows), written for this project; holds only the members the project calls.
using System.Linq;
using System.Windows;

namespace Catel.Windows
{
    public static class ApplicationExtensions
    {
        /// <summary>
        /// The active window of the application, else its main window; null without an application.
        /// </summary>
        public static Window GetActiveWindow(this Application application)
        {
            if (application is null)
            {
                return null;
            }

            return application.Windows.OfType<Window>().FirstOrDefault(x => x.IsActive) ?? application.MainWindow;
        }
    }
}
