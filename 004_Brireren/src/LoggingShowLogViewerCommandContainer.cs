/*
 * Activates or shows the LogViewModel view through Orchestra's view activation service when
 * Logging.ShowLogViewer runs.
 */
using System.Threading.Tasks;
using Catel;
using Catel.Logging;
using Catel.MVVM;
using Brireren.ViewModels;
using Orchestra.Services;

namespace Brireren;

public class LoggingShowLogViewerCommandContainer : CommandContainerBase
{
    private static readonly ILog Log = LogManager.GetLogger(typeof(LoggingShowLogViewerCommandContainer));

    private readonly IViewActivationService _viewActivationService;

    public LoggingShowLogViewerCommandContainer(ICommandManager commandManager,
        IViewActivationService viewActivationService)
        : base("Logging.ShowLogViewer", commandManager)
    {
        Argument.IsNotNull(nameof(viewActivationService), viewActivationService);

        _viewActivationService = viewActivationService;
    }

    /// <summary>
    /// Not async: the activation task is returned as it is, so the command completes with it and
    /// any exception surfaces there.
    /// </summary>
    protected override Task ExecuteAsync(object parameter)
    {
        Log.Debug("Showing log viewer");

        return _viewActivationService.ActivateOrShowAsync<LogViewModel>();
    }
}
