/*
 * Exits the application. It awaits disabling the instance-name service, unlocks the application
 * instance, and only then asks the navigation service to close the application.
 */
using System.Threading.Tasks;
using Catel;
using Catel.MVVM;
using Catel.Services;
using Brireren.Services;

namespace Brireren;

public class ApplicationExitCommandContainer : CommandContainerBase
{
    private readonly INavigationService _navigationService;
    private readonly IApplicationInstanceNameService _applicationInstanceNameService;
    private readonly IApplicationInstanceService _applicationInstanceService;

    public ApplicationExitCommandContainer(ICommandManager commandManager, 
        INavigationService navigationService, IApplicationInstanceNameService applicationInstanceNameService, 
        IApplicationInstanceService applicationInstanceService)
        : base("Application.Exit", commandManager)
    {
        Argument.IsNotNull(nameof(navigationService), navigationService);
        Argument.IsNotNull(nameof(applicationInstanceNameService), applicationInstanceNameService);
        Argument.IsNotNull(nameof(applicationInstanceService), applicationInstanceService);

        _navigationService = navigationService;
        _applicationInstanceNameService = applicationInstanceNameService;
        _applicationInstanceService = applicationInstanceService;
    }

    protected override async Task ExecuteAsync(object parameter)
    {
        // Both instance services are released before CloseApplication is called, so the awaited
        // disable finishes before shutdown is requested instead of running alongside it.
        await _applicationInstanceNameService.DisableAsync();
        _applicationInstanceService.Unlock();

        _navigationService.CloseApplication();
    }
}
