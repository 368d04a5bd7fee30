/*
 * Registers the logging unhandled-exception watcher with the service locator and creates it at
 * once, in the startup hook that runs after the shell exists but before it is shown.
 */
using Catel;
using Catel.IoC;

namespace Brireren.Initializers
{
    public class RegisterLogUnhandledExceptionWatcherInitializer : IInitializeBeforeShowingShell
    {
        private readonly IServiceLocator _serviceLocator;

        public RegisterLogUnhandledExceptionWatcherInitializer(IServiceLocator serviceLocator)
        {
            Argument.IsNotNull(() => serviceLocator);

            _serviceLocator = serviceLocator;
        }

        public void Initialize()
        {
            _serviceLocator.RegisterTypeAndInstantiate<LogUnhandledExceptionWatcher>();
        }
    }
}
