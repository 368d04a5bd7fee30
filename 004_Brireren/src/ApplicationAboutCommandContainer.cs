/*
 * Opens the application's about box through Orchestra's about service when Application.About runs.
 * The command adds no availability rule of its own.
 */
using System.Threading.Tasks;
using Catel;
using Catel.MVVM;
using Orchestra.Services;

namespace Brireren;

public class ApplicationAboutCommandContainer : CommandContainerBase
{
    private readonly IAboutService _aboutService;

    public ApplicationAboutCommandContainer(ICommandManager commandManager, IAboutService aboutService)
        : base("Application.About", commandManager)
    {
        Argument.IsNotNull(nameof(aboutService), aboutService);

        _aboutService = aboutService;
    }

    /// <summary>
    /// Returns the service task directly, so the command completes when the about-box call does.
    /// </summary>
    protected override Task ExecuteAsync(object parameter)
    {
        return _aboutService.ShowAboutAsync();
    }
}
