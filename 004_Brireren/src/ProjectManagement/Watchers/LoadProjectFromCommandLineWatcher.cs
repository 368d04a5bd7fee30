/*
 * Loads the project named on the command line, with all the work done in the constructor. It reads
 * the project from the command line context. When that value is not blank, it creates a
 * ShellActivatedActionQueue and enqueues a call to IProjectManager.LoadAsync for that location.
 * When no project is given, nothing is queued and the queue field stays null.
 */
namespace Brireren.ProjectManagement.Watchers
{
    using Catel;
    using Catel.IoC;
    using Catel.Logging;
    using Orc.CommandLine;
    using Orc.ProjectManagement;
    using Brireren.CommandLine;

    public class LoadProjectFromCommandLineWatcher
    {
        #region Constructors
        public LoadProjectFromCommandLineWatcher(ICommandLineParser commandLineParser, ITypeFactory typeFactory,
                IProjectManager projectManager, IProjectCommandLineContextProvider projectCommandLineContextProvider)
        {
            Argument.IsNotNull(() => commandLineParser);
            Argument.IsNotNull(() => typeFactory);
            Argument.IsNotNull(() => projectManager);

            _commandLineParser = commandLineParser;
            _typeFactory = typeFactory;
            _projectManager = projectManager;

            var commandLineContext = projectCommandLineContextProvider.ProjectCommandLineContext;
            if (string.IsNullOrWhiteSpace(commandLineContext.Project))
            {
                Log.Debug("No project specified via command line");
                return;
            }

            Log.Debug($"Project '{commandLineContext.Project}' specified via command line, enqueueing loading of project as soon as the shell is loaded");

            // Keeping the queue in a field holds a reference to it for as long as the watcher
            // exists.
            _shellActivatedActionQueue = typeFactory.CreateInstance<ShellActivatedActionQueue>();
            // The lambda reads commandLineContext.Project when the queued action runs, not at the
            // moment it is enqueued.
            _shellActivatedActionQueue.EnqueueAction(async () => await _projectManager.LoadAsync(commandLineContext.Project));
        }
        #endregion

        #region Fields
        private readonly ICommandLineParser _commandLineParser;
        private readonly ITypeFactory _typeFactory;
        private readonly IProjectManager _projectManager;
        private readonly ShellActivatedActionQueue _shellActivatedActionQueue;

        private static readonly ILog Log = LogManager.GetLogger(typeof (LoadProjectFromCommandLineWatcher));
        #endregion
    }
}
