/*
 * Supplies the views the shell hosts: a new MainView and StatusBarView on each call, and null in
 * place of a ribbon. It requires a command manager and a UI visualizer service, both checked for
 * null.
 */
using System.Windows;
using Catel;
using Catel.MVVM;
using Catel.Services;
using Orchestra.Services;
using ProductSuiteManager.Views;

namespace ProductSuiteManager.Services
{
    public class RibbonService : IRibbonService
    {
        #region Fields
        private readonly ICommandManager _commandManager;
        private readonly IUIVisualizerService _uiVisualizerService;
        #endregion

        #region Constructors
        public RibbonService(ICommandManager commandManager, IUIVisualizerService uiVisualizerService)
        {
            Argument.IsNotNull(() => commandManager);
            Argument.IsNotNull(() => uiVisualizerService);

            _commandManager = commandManager;
            _uiVisualizerService = uiVisualizerService;
        }
        #endregion

        #region Methods
        public FrameworkElement GetMainView()
        {
            return new MainView();
        }

        public FrameworkElement GetStatusBar()
        {
            return new StatusBarView();
        }

        public FrameworkElement GetRibbon()
        {
            return null;
        }
        #endregion
    }
}
