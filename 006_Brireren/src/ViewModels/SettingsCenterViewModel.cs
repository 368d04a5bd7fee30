/*
 * Backs the settings center on the ribbon. It exposes a flag for showing extension settings and a
 * command that opens the keyboard mappings customization dialog through the UI visualizer service.
 */
namespace Brireren.ViewModels
{
    using System.Threading.Tasks;
    using Catel;
    using Catel.Data;
    using Catel.MVVM;
    using Catel.Services;
    using Orchestra.ViewModels;

    /// <summary>
    /// Class that holds all logic for the settings center.
    /// </summary>
    public class SettingsCenterViewModel : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// Used only to open the keyboard mappings dialog.
        /// </summary>
        private readonly IUIVisualizerService _uiVisualizerService;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsCenterViewModel" /> class.
        /// </summary>
        /// <param name="uiVisualizerService">The UI visualizer service.</param>
        /// <exception cref="System.ArgumentNullException">The <paramref name="uiVisualizerService"/> is <c>null</c>.</exception>
        public SettingsCenterViewModel(IUIVisualizerService uiVisualizerService)
        {
            Argument.IsNotNull(() => uiVisualizerService);

            _uiVisualizerService = uiVisualizerService;

            // The command has no can-execute check, so it is always available.
            ShowKeyboardMappings = new TaskCommand(OnShowKeyboardMappingsExecuteAsync);
        }
        #endregion

        #region Properties
        public bool ShowExtensionsSettings
        {
            get { return GetValue<bool>(ShowExtensionsSettingsProperty); }
            set { SetValue(ShowExtensionsSettingsProperty, value); }
        }

        /// <summary>
        /// A plain flag for the view; nothing in this class reads it.
        /// </summary>
        public static readonly PropertyData ShowExtensionsSettingsProperty = RegisterProperty(nameof(ShowExtensionsSettings), typeof(bool), null);
        #endregion

        #region Commands
        public TaskCommand ShowKeyboardMappings { get; private set; }

        private Task OnShowKeyboardMappingsExecuteAsync()
        {
            // Returns the dialog task directly, so the command finishes when the dialog closes.
            return _uiVisualizerService.ShowDialogAsync<KeyboardMappingsCustomizationViewModel>();
        }
        #endregion
    }
}
