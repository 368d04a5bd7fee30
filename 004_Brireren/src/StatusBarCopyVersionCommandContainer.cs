/*
 * Copies the application's informational version to the clipboard when StatusBar.CopyVersion runs.
 */
using Catel;
using Catel.MVVM;
using Catel.Services;

namespace Brireren;

/// <summary>
/// Binds this container to the StatusBar.CopyVersion command name given to the base, so Execute
/// runs each time that command fires.
/// </summary>
public class StatusBarCopyVersionCommandContainer : CommandContainerBase
{
    private readonly ApplicationInfo _applicationInfo;
    private readonly IClipboardService _clipboardService;

    public StatusBarCopyVersionCommandContainer(ICommandManager commandManager, ApplicationInfo applicationInfo, IClipboardService clipboardService)
        : base("StatusBar.CopyVersion", commandManager)
    {
        // Both services are required, so a null one throws while the container is built rather
        // than on the first copy.
        Argument.IsNotNull(nameof(applicationInfo), applicationInfo);
        Argument.IsNotNull(nameof(clipboardService), clipboardService);

        _applicationInfo = applicationInfo;
        _clipboardService = clipboardService;
    }

    protected override void Execute(object parameter)
    {
        // The command parameter is ignored; the copied text is always the informational version
        // that ApplicationInfo reports.
        _clipboardService.CopyToClipboard(_applicationInfo.General.InformationalVersion);
    }
}
