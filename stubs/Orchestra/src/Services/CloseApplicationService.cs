// Stand-in for Orchestra's close application service, written for this project; holds only the members the project calls.
using System;
using System.Threading.Tasks;
using System.Windows;
using Catel.Logging;

namespace Orchestra.Services
{
    public class CloseApplicationService : ICloseApplicationService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(CloseApplicationService));

        public async Task CloseAsync()
        {
            Log.Info("Closing the application");

            var application = Application.Current;
            if (application is null)
            {
                Environment.Exit(0);
                return;
            }

            await application.Dispatcher.InvokeAsync(() =>
            {
                if (application.MainWindow is { IsLoaded: true } mainWindow)
                {
                    mainWindow.Close();
                }
                else
                {
                    application.Shutdown();
                }
            });
        }
    }
}
