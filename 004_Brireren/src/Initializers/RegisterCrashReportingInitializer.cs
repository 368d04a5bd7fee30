/*
 * Registers the crash-reporting unhandled-exception watcher with the service locator and creates
 * it at once, in the Orchestra startup hook that runs before the shell is created.
 */
using Catel;
using Catel.IoC;
using Brireren.CrashReporting;

namespace Brireren.Initializers
{
    public class RegisterCrashReportingInitializer : IInitializeBeforeCreatingShell
    {
        private readonly IServiceLocator _serviceLocator;

        public RegisterCrashReportingInitializer(IServiceLocator serviceLocator)
        {
            Argument.IsNotNull(() => serviceLocator);

            _serviceLocator = serviceLocator;
        }

        public void Initialize()
        {
            _serviceLocator.RegisterTypeAndInstantiate<ReportUnhandledExceptionWatcher>();
        }
    }
}
