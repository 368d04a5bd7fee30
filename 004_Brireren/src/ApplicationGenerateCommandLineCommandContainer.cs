/*
 * Shows the dialog for CommandLineViewModel when Application.GenerateCommandLine runs.
 */
using System.Threading.Tasks;
using Catel;
using Catel.MVVM;
using Catel.Services;
using Brireren.ViewModels;

namespace Brireren;

public class ApplicationGenerateCommandLineCommandContainer : CommandContainerBase
{
    private readonly IUIVisualizerService _uiVisualizerService;

    public ApplicationGenerateCommandLineCommandContainer(ICommandManager commandManager,
        IUIVisualizerService uiVisualizerService)
        : base("Application.GenerateCommandLine", commandManager)
    {
        Argument.IsNotNull(nameof(uiVisualizerService), uiVisualizerService);

        _uiVisualizerService = uiVisualizerService;
    }

    /// <summary>
    /// Awaiting the modal dialog keeps the command executing until the user closes it.
    /// </summary>
    protected override async Task ExecuteAsync(object parameter)
    {
        await _uiVisualizerService.ShowDialogAsync<CommandLineViewModel>();
    }
}
