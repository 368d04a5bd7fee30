/*
 * Applies the boolean key "General.RememberLastProjectLocation" (default true) at startup and on
 * every change. When it is false, the stored last project is cleared. When it is true, loading the
 * last project is queued on a ShellActivatedActionQueue. The first time it applies as true while a
 * project was given on the command line, it skips loading once so the command-line project wins.
 */
namespace Brireren.Configuration
{
    using Catel;
    using Catel.Configuration;
    using Catel.IoC;
    using Catel.Logging;
    using Brireren.CommandLine;
    using Brireren.Services;
    using Orc.CommandLine;
    using Orc.ProjectManagement;
    using Orchestra.Configuration;

    public class RememberLastProjectLocationConfigurationSynchronizer : ConfigurationSynchronizerBase<bool>
    {
        #region Fields
        private static readonly ILog Log = LogManager.GetLogger(typeof(RememberLastProjectLocationConfigurationSynchronizer));

        private readonly ILastLoadedProjectService _lastLoadedProjectService;
        private readonly ICommandLineParser _commandLineParser;
        private readonly IServiceLocator _serviceLocator;
        private readonly IProjectCommandLineContext _projectCommandLineContext;
        /// <summary>
        /// Created through the type factory so its own constructor dependencies are resolved.
        /// </summary>
        private readonly ShellActivatedActionQueue _shellActivatedActionQueue;

        /// <summary>
        /// Makes the command-line skip happen only once; later true values queue the load as usual.
        /// </summary>
        private bool _hasHandledCommandLine;
        #endregion

        #region Constructors
        public RememberLastProjectLocationConfigurationSynchronizer(IConfigurationService configurationService, IProjectManager projectManager,
            ILastLoadedProjectService lastLoadedProjectService, ITypeFactory typeFactory, ICommandLineParser commandLineParser,
            IServiceLocator serviceLocator, IProjectCommandLineContextProvider projectCommandLineContextProvider)
            : base("General.RememberLastProjectLocation", true, configurationService)
        {
            Argument.IsNotNull(() => projectManager);
            Argument.IsNotNull(() => lastLoadedProjectService);
            Argument.IsNotNull(() => commandLineParser);
            Argument.IsNotNull(() => serviceLocator);
            Argument.IsNotNull(() => projectCommandLineContextProvider);

            _lastLoadedProjectService = lastLoadedProjectService;
            _commandLineParser = commandLineParser;
            _serviceLocator = serviceLocator;
            _projectCommandLineContext = projectCommandLineContextProvider.ProjectCommandLineContext;

            ApplyAtStartup = true;

            _shellActivatedActionQueue = typeFactory.CreateInstance<ShellActivatedActionQueue>();
        }
        #endregion

        #region Methods
        protected override void ApplyConfiguration(bool value)
        {
            if (!value)
            {
                // ClearAsync is not awaited, so this returns before clearing completes.
                _lastLoadedProjectService.ClearAsync();
                return;
            }

            // Example: started with "-project 'x'" and the setting true, the first apply only sets
            // the flag. Turning the setting off and on again then queues LoadAsync.
            if (!_hasHandledCommandLine && _projectCommandLineContext.Project is not null)
            {
                Log.Debug("Opening last project has been skipped, because applications started with the project location in command line parameters");
                _hasHandledCommandLine = true;
                return;
            }

            // Loading is handed to the queue instead of running now; each time it runs, the queued
            // delegate calls LoadAsync.
            _shellActivatedActionQueue.EnqueueAction(() => _lastLoadedProjectService.LoadAsync());
        }

        protected override string GetStatus(bool value)
        {
            // Produces, for example, "Enabled setting to remember last project location".
            return $"{(value ? "Enabled" : "Disabled")} setting to remember last project location";
        }
        #endregion
    }
}
