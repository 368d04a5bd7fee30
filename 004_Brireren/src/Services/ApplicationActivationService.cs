/*
 * Brings the WPF main window of the running application to the foreground;
 * ApplicationInstanceCommandService calls it when another instance sends an activate command.
 */
using System.Threading.Tasks;
using Catel;
using Catel.Logging;
using Catel.Services;
using Catel.Windows;

namespace Brireren.Services
{
    using System.Windows;

    public class ApplicationActivationService : IApplicationActivationService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ApplicationActivationService));

        public ApplicationActivationService(IDispatcherService dispatcherService)
        {
            Argument.IsNotNull(() => dispatcherService);

            DispatcherService = dispatcherService;
        }

        protected IDispatcherService DispatcherService { get; private set; }

        public virtual async Task ActivateAsync(string parameters)
        {
            Log.Info("Activating application");

            // Application.Current is null when no WPF Application object exists, and then nothing
            // is activated.
            var application = Application.Current;
            if (application is null)
            {
                Log.Warning("Cannot activate application, current application is null");
                return;
            }

            // The window work is queued to the UI thread and not awaited, so the returned task
            // completes before the window is actually activated.
            DispatcherService.BeginInvoke(() =>
            {
                var mainWindow = application.MainWindow;
                if (mainWindow is null)
                {
                    Log.Warning("Cannot activate application, application has no window");
                    return;
                }

                // The window is raised to the top first and then activated, which gives it focus.
                mainWindow.BringWindowToTop();
                mainWindow.Activate();

                Log.Info($"Activated application");
            });
        }
    }
}
