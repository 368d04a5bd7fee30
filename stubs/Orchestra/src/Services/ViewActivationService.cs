// Stand-in for Orchestra's view activation service (Orchestra.Services), written for this project; holds only the members the project calls.
// Brings an open window of the view model type to the front, else shows a new one (not modal) through the UI visualizer
// service; the returned task completes once the window is there, not when it closes.
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Catel;
using Catel.Logging;
using Catel.MVVM;
using Catel.Services;

namespace Orchestra.Services
{
    public class ViewActivationService : IViewActivationService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ViewActivationService));

        private readonly IUIVisualizerService _uiVisualizerService;
        private readonly IDispatcherService _dispatcherService;

        public ViewActivationService(IUIVisualizerService uiVisualizerService, IDispatcherService dispatcherService)
        {
            Argument.IsNotNull(nameof(uiVisualizerService), uiVisualizerService);
            Argument.IsNotNull(nameof(dispatcherService), dispatcherService);

            _uiVisualizerService = uiVisualizerService;
            _dispatcherService = dispatcherService;
        }

        public async Task ActivateOrShowAsync<TViewModel>()
            where TViewModel : IViewModel
        {
            var activated = await _dispatcherService.InvokeAsync(() => TryActivateWindow(typeof(TViewModel)));
            if (activated)
            {
                Log.Debug("Activated the open window of '{0}'", typeof(TViewModel).Name);
                return;
            }

            var showTask = _uiVisualizerService.ShowAsync<TViewModel>();
            if (showTask.IsFaulted)
            {
                await showTask;
            }

            _ = showTask.ContinueWith(x => Log.Error(x.Exception, "Failed to show the window of '{0}'", typeof(TViewModel).Name), TaskContinuationOptions.OnlyOnFaulted);
        }

        private static bool TryActivateWindow(Type viewModelType)
        {
            var application = Application.Current;
            var window = application?.Windows.OfType<Window>().FirstOrDefault(x => viewModelType.IsInstanceOfType(x.DataContext));
            if (window is null)
            {
                return false;
            }

            if (window.WindowState == WindowState.Minimized)
            {
                window.SetCurrentValue(Window.WindowStateProperty, WindowState.Normal);
            }

            window.Activate();
            return true;
        }
    }
}
