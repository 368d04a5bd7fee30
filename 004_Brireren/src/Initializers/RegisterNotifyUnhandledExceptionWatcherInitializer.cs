/*
 * Registers the notifying unhandled-exception watcher with the service locator and creates it at
 * once, in the startup hook that runs after the shell is shown, so it starts last of the three.
 */
using Catel;
using Catel.IoC;

namespace Brireren.Initializers
{
    public class RegisterNotifyUnhandledExceptionWatcherInitializer : IInitializeAfterShowingShell
    {
        private readonly IServiceLocator _serviceLocator;

        public RegisterNotifyUnhandledExceptionWatcherInitializer(IServiceLocator serviceLocator)
        {
            Argument.IsNotNull(() => serviceLocator);

            _serviceLocator = serviceLocator;
        }
        
        public void Initialize()
        {
            _serviceLocator.RegisterTypeAndInstantiate<NotifyUnhandledExceptionWatcher>();
        }
    }
}
