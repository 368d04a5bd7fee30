/*
 * Checks for updates through Orc.Squirrel, installs any it finds and can tell the user, offering a
 * restart. The parameter is read with ConverterHelper.ShouldInvert to choose a notifying run. A
 * non-notifying run is allowed only while the update service's CheckForUpdates setting is on. The
 * first result that reports an update is cached, and later runs skip the check and only notify
 * again. While an install runs, a closing handler holds shutdown until ExecuteAsync completes or
 * faults a shared TaskCompletionSource.
 */
using System;
using System.Threading.Tasks;
using Catel;
using Catel.Logging;
using Catel.MVVM;
using Catel.MVVM.Converters;
using Catel.Services;
using Brireren.Services;
using Orc.Squirrel;

namespace Brireren;

public class ApplicationCheckForUpdatesCommandContainer : CommandContainerBase
{
    private static readonly ILog Log = LogManager.GetLogger(typeof(ApplicationCheckForUpdatesCommandContainer));

    private readonly IUpdateService _updateService;
    private readonly IMessageService _messageService;
    private readonly IRestartApplicationService _restartApplicationService;
    private readonly IApplicationClosingService _applicationClosingService;

    /// <summary>
    /// OnApplicationClosingAsync creates this only if the app starts closing during an install, and
    /// ExecuteAsync then completes it so the waiting shutdown can go on. It stays null when no
    /// close happens, which is why ExecuteAsync reaches it with ?.
    /// </summary>
    private TaskCompletionSource<object> _updateTaskCompletionSource;

    public ApplicationCheckForUpdatesCommandContainer(ICommandManager commandManager,
        IUpdateService updateService, IMessageService messageService,
        IRestartApplicationService restartApplicationService, IApplicationClosingService applicationClosingService)
        : base("Application.CheckForUpdates", commandManager)
    {
        Argument.IsNotNull(nameof(updateService), updateService);
        Argument.IsNotNull(nameof(messageService), messageService);
        Argument.IsNotNull(nameof(restartApplicationService), restartApplicationService);
        Argument.IsNotNull(nameof(applicationClosingService), applicationClosingService);

        _updateService = updateService;
        _messageService = messageService;
        _restartApplicationService = restartApplicationService;
        _applicationClosingService = applicationClosingService;
    }

    /// <summary>
    /// Holds the first result that has an installed or available update; once it is set,
    /// ExecuteAsync never checks again.
    /// </summary>
    private SquirrelResult _lastSquirrelResult;

    protected override bool CanExecute(object parameter)
    {
        if (!_updateService.IsUpdateSystemAvailable)
        {
            return false;
        }

        // A notifying run is never blocked by the CheckForUpdates setting here; ExecuteAsync asks
        // the user whether to override it instead.
        var notify = ConverterHelper.ShouldInvert(parameter);
        if (!notify)
        {
            // Note: for manual checks, we don't care
            if (!_updateService.CheckForUpdates)
            {
                Log.Debug("Check for updates is false, not checking for updates");

                return false;
            }
        }

        return true;
    }

    protected override async Task ExecuteAsync(object parameter)
    {
        var notify = ConverterHelper.ShouldInvert(parameter);

        if (_lastSquirrelResult is not null)
        {
            if (notify)
            {
                await NotifyUserAsync(_lastSquirrelResult);
            }

            return;
        }

        // Remembered so the setting can be switched back after a forced check the user approved:
        // off before, on during the check and install, and off again afterwards.
        var isDisabled = !_updateService.CheckForUpdates;
        if (notify && isDisabled)
        {
            var channel = _updateService.CurrentChannel;

            var message = $"Automatic updates are turned off. Would you still like to check for and install updates using the {channel.Name.ToLower()} channel?";

            var result = await _messageService.ShowAsync(message, string.Empty, MessageButton.YesNo);
            if (result == MessageResult.No)
            {
                return;
            }

            Log.Debug("Temporarily enabling updates for a forced override");
            _updateService.CheckForUpdates = true;
        }

        Log.Info($"Checking for updates, notify = '{notify}', check for updates = '{_updateService.CheckForUpdates}'");

        var squirrelResult = await _updateService.CheckForUpdatesAsync(new SquirrelContext());
        if (squirrelResult.IsUpdateInstalledOrAvailable)
        {
            try
            {
                // Subscribed only for the install, so a close request made during it waits. The
                // finally block removes it even if the install throws.
                _applicationClosingService.ApplicationClosingAsync += OnApplicationClosingAsync;

                squirrelResult = await _updateService.InstallAvailableUpdatesAsync(new SquirrelContext());

                // Releases a shutdown that OnApplicationClosingAsync is holding. On failure the
                // exception goes to that waiting handler instead.
                _updateTaskCompletionSource?.SetResult(null);
            }
            catch (Exception ex)
            {
                // Nothing was installed: the check result is not cached and the user is not told of
                // an update; a waiting shutdown gets the exception.
                Log.Error(ex, "Failed to install updates");

                _updateTaskCompletionSource?.SetException(ex);

                if (isDisabled)
                {
                    _updateService.CheckForUpdates = false;
                }

                return;
            }
            finally
            {
                _applicationClosingService.ApplicationClosingAsync -= OnApplicationClosingAsync;
                _updateTaskCompletionSource = null;
            }
        }

        if (isDisabled)
        {
            Log.Debug("Disabling updates (was enabled temporarily)");
            _updateService.CheckForUpdates = false;
        }

        // When the install ran, its result is the one cached, so a later run notifies from it
        // without checking again.
        if (squirrelResult.IsUpdateInstalledOrAvailable)
        {
            _lastSquirrelResult = squirrelResult;
        }

        if (notify)
        {
            await NotifyUserAsync(squirrelResult);
        }
    }

    private async Task OnApplicationClosingAsync(object sender, EventArgs e)
    {
        var tcs = _updateTaskCompletionSource ?? new TaskCompletionSource<object>();
        _updateTaskCompletionSource = tcs;

        await _messageService.ShowAsync("An update is being installed, the application will be closed as soon as the update has completed.",
            "Update in progress", MessageButton.OK);

        // Holds the closing pipeline until ExecuteAsync sets a result or an exception on the
        // shared source; an exception is rethrown here.
        await tcs.Task;
    }

    private async Task NotifyUserAsync(SquirrelResult result)
    {
        // A result with no update only reports that none is available. Otherwise the user is
        // offered an immediate restart, which happens only on Yes.
        if (!result.IsUpdateInstalledOrAvailable)
        {
            var message = "No updates available.";
            Log.Info(message);

            await _messageService.ShowAsync(message, string.Empty, MessageButton.OK);
            return;
        }

        Log.Info($"Update is available and installed");

        var messageResult = await _messageService.ShowAsync($"The app has been updated to {result.NewVersion}. Would you like to restart now to use the latest features?",
            string.Empty, MessageButton.YesNo);
        if (messageResult == MessageResult.Yes)
        {
            await _restartApplicationService.RestartAsync();
        }
    }
}
