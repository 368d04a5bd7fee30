/*
 * Restarts the application through the injected restart service when Application.Restart runs. The
 * update check offers a restart through the same service after an install.
 */
using System.Threading.Tasks;
using Catel;
using Catel.Logging;
using Catel.MVVM;
using Brireren.Services;



namespace Brireren;

public class ApplicationRestartCommandContainer : CommandContainerBase
{
    private static readonly ILog Log = LogManager.GetLogger(typeof(ApplicationRestartCommandContainer));

    private readonly IRestartApplicationService _restartApplicationService;

    public ApplicationRestartCommandContainer(ICommandManager commandManager,
        IRestartApplicationService restartApplicationService)
        : base("Application.Restart", commandManager)
    {
        Argument.IsNotNull(nameof(restartApplicationService), restartApplicationService);

        _restartApplicationService = restartApplicationService;
    }

    protected override async Task ExecuteAsync(object parameter)
    {
        // The command's task ends only when the awaited restart call returns.
        await _restartApplicationService.RestartAsync();
    }
}
