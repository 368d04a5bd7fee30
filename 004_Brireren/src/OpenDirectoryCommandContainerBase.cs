/*
 * Base for commands that open a folder. Subclasses return the path from GetDirectory, and
 * ExecuteAsync checks it and starts it through the process service. A blank path, or one the
 * directory service reports as missing, is only logged as a warning, so the command never fails on
 * it. All the work is synchronous, and a completed task is returned.
 */
using System.Threading.Tasks;
using Catel;
using Catel.Logging;
using Catel.MVVM;
using Catel.Services;
using Catel.Threading;
using Orc.FileSystem;

namespace Brireren;

public abstract class OpenDirectoryCommandContainerBase : CommandContainerBase
{
    private static readonly ILog Log = LogManager.GetLogger(typeof(OpenDirectoryCommandContainerBase));

    private readonly IProcessService _processService;
    private readonly IDirectoryService _directoryService;

    protected OpenDirectoryCommandContainerBase(string commandName, ICommandManager commandManager,
        IProcessService processService, IDirectoryService directoryService)
        : base(commandName, commandManager)
    {
        Argument.IsNotNull(nameof(processService), processService);
        Argument.IsNotNull(nameof(directoryService), directoryService);

        _processService = processService;
        _directoryService = directoryService;
    }

    protected override Task ExecuteAsync(object parameter)
    {
        var directory = GetDirectory();
        if (string.IsNullOrWhiteSpace(directory))
        {
            Log.Warning("Directory was null or whitespace, cannot open the directory");
            return TaskHelper.Completed;
        }

        if (!_directoryService.Exists(directory))
        {
            Log.Warning($"Directory '{directory}' does not exist, cannot open the directory");
            return TaskHelper.Completed;
        }

        Log.Info($"Opening directory '{directory}'");
        // The directory path itself is the process to start, with empty arguments and null as the
        // last argument.
        _processService.StartProcess(directory, string.Empty, null);
        return TaskHelper.Completed;
    }

    /// <summary>
    /// May return null, empty or whitespace; ExecuteAsync treats those as nothing to open.
    /// </summary>
    protected abstract string GetDirectory();
}
