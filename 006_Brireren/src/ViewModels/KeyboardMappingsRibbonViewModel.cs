/*
 * Gives the ribbon a single command that opens Orchestra's keyboard mappings customization dialog
 * through the UI visualizer service; there is no state beyond that service.
 */
namespace Brireren.ViewModels
{
    using Catel;
    using Catel.MVVM;
    using Catel.Services;
    using System.Threading.Tasks;
    using Orchestra;
    using Orchestra.ViewModels;

    public class KeyboardMappingsRibbonViewModel : ViewModelBase
    {
        private readonly IUIVisualizerService _uiVisualizerService;

        public KeyboardMappingsRibbonViewModel(IUIVisualizerService uiVisualizerService)
        {
            Argument.IsNotNull(() => uiVisualizerService);
            _uiVisualizerService = uiVisualizerService;

            ShowKeyboardMappings = new TaskCommand(OnShowKeyboardMappingsExecuteAsync);
        }

        public TaskCommand ShowKeyboardMappings { get; private set; }

        /// <summary>
        /// Returns the dialog task directly, so the command runs until the dialog closes; the
        /// dialog result is not used.
        /// </summary>
        private Task OnShowKeyboardMappingsExecuteAsync()
        {
            return _uiVisualizerService.ShowDialogAsync<KeyboardMappingsCustomizationViewModel>();
        }
    }
}
