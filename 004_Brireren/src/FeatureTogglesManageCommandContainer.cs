/*
 * Shows the feature toggle management dialog from Orc.FeatureToggles when FeatureToggles.Manage
 * runs.
 */
using System.Threading.Tasks;
using Catel;
using Catel.MVVM;
using Catel.Services;
using Orc.FeatureToggles.ViewModels;

namespace Brireren;

public class FeatureTogglesManageCommandContainer : CommandContainerBase
{
    private readonly IUIVisualizerService _uiVisualizerService;

    public FeatureTogglesManageCommandContainer(ICommandManager commandManager, IUIVisualizerService uiVisualizerService)
        : base("FeatureToggles.Manage", commandManager)
    {
        Argument.IsNotNull(nameof(uiVisualizerService), uiVisualizerService);

        _uiVisualizerService = uiVisualizerService;
    }

    protected override async Task ExecuteAsync(object parameter)
    {
        // The command stays in its executing state until the modal dialog is closed.
        await _uiVisualizerService.ShowDialogAsync<ManageFeatureTogglesViewModel>();
    }
}
