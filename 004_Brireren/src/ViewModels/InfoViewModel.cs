/*
 * Gives the view two commands that open modal dialogs, one with system information and one with
 * the licence agreement. Both go through the injected UI visualizer service.
 */
namespace Brireren.ViewModels
{
    using System;
    using System.Threading.Tasks;
    using Catel;
    using Catel.Data;
    using Catel.Logging;
    using Catel.MVVM;
    using Catel.Services;

    using Orchestra.ViewModels;

    /// <summary>
    /// UserControl view model.
    /// </summary>
    public class InfoViewModel : ViewModelBase
    {
        #region Fields
        private static readonly ILog Log = LogManager.GetLogger(typeof(InfoViewModel));

        private readonly IUIVisualizerService _uiVisualizerService;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="InfoViewModel" /> class.
        /// </summary>
        /// <exception cref="ArgumentNullException">The <paramref name="uiVisualizerService"/> is <c>null</c>.</exception>
        public InfoViewModel(IUIVisualizerService uiVisualizerService)
        {
            Argument.IsNotNull(() => uiVisualizerService);

            _uiVisualizerService = uiVisualizerService;

            // Each command wraps a method that returns the visualizer's dialog task. The view
            // model itself holds no state for the dialogs.
            ShowSystemInfo = new TaskCommand(OnShowSystemInfoExecuteAsync);
            ShowEula = new TaskCommand(OnShowEulaExecuteAsync);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the ShowSystemInfo command.
        /// </summary>
        public TaskCommand ShowSystemInfo { get; private set; }

        /// <summary>
        /// OnExecuteAsync is called when the command is executed.
        /// </summary>
        /// <returns>The task.</returns>
        private Task OnShowSystemInfoExecuteAsync()
        {
            // Catel's visualizer resolves the view for SystemInfoViewModel and shows it modally.
            // The returned task finishes when the dialog closes.
            return _uiVisualizerService.ShowDialogAsync<SystemInfoViewModel>();
        }

        /// <summary>
        /// Gets the ShowEula command.
        /// </summary>
        public TaskCommand ShowEula { get; private set; }

        /// <summary>
        /// OnExecuteAsync is called when the command is executed.
        /// </summary>
        /// <returns>The task.</returns>
        private Task OnShowEulaExecuteAsync()
        {
            // Shows the licence agreement in the same way, using EulaViewModel as the dialog's
            // view model.
            return _uiVisualizerService.ShowDialogAsync<EulaViewModel>();
        }
        #endregion
    }
}
