/*
 * Shows the settings window (SettingsViewModel) as a dialog through the UI visualizer when
 * Settings.General runs. The command adds no availability rule of its own.
 */
using System.Threading.Tasks;
using Catel;
using Catel.MVVM;
using Catel.Services;
using ProductSuiteManager.ViewModels;

namespace ProductSuiteManager
{
    public class SettingsGeneralCommandContainer : CommandContainerBase
    {
        #region Fields
        private readonly IUIVisualizerService _uiVisualizerService;
        #endregion

        #region Constructors
        public SettingsGeneralCommandContainer(ICommandManager commandManager, IUIVisualizerService uiVisualizerService)
            : base("Settings.General", commandManager)
        {
            Argument.IsNotNull(() => uiVisualizerService);

            _uiVisualizerService = uiVisualizerService;
        }
        #endregion

        #region Methods
        protected override async Task ExecuteAsync(object parameter)
        {
            // The command stays in its executing state until the modal dialog is closed.
            await _uiVisualizerService.ShowDialogAsync<SettingsViewModel>();
        }
        #endregion
    }
}
