/*
 * Opens the find/replace tool through the injected service, and is available only while the
 * project manager has an active project.
 */
using Catel;
using Catel.MVVM;
using Brireren.Services;
using Catel.Services;
using Orc.ProjectManagement;

namespace Brireren;

public class EditFindReplaceCommandContainer : ProjectCommandContainerBase
{
    private readonly IRunFindReplaceToolService _runFindReplaceToolService;

    public EditFindReplaceCommandContainer(ICommandManager commandManager, IProjectManager projectManager, 
        IDispatcherService dispatcherService, IRunFindReplaceToolService runFindReplaceToolService)
        : base("Edit.FindReplace", commandManager, projectManager, dispatcherService)
    {
        Argument.IsNotNull(nameof(runFindReplaceToolService), runFindReplaceToolService);

        _runFindReplaceToolService = runFindReplaceToolService;
    }

    /// <summary>
    /// Checks the active project on every query, so the command is disabled whenever
    /// ProjectManager.ActiveProject is null.
    /// </summary>
    protected override bool CanExecute(object parameter)
    {
        var activeProject = ProjectManager.ActiveProject;
        return activeProject is not null;
    }

    protected override void Execute(object parameter)
    {
        // Runs synchronously; the command passes no parameter to the tool service.
        _runFindReplaceToolService.Run();
    }
}
