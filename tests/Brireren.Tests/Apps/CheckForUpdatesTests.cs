/*
 * Runs the check-for-updates command against an update system that always finds a new version but
 * whose install always fails, and checks that the failure is neither reported as a finished update
 * nor remembered as done. The constructor swaps four services in the default service locator for
 * this class's fakes, with the class itself answering restart and closing requests. Restore
 * registers the real types again. The fake message service collects every message shown, which the
 * test then searches.
 */
using System;
using System.Threading.Tasks;
using Brireren.Services;
using Brireren.Tests.Shell;
using Catel;
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using Orc.Squirrel;
using Xunit;

namespace Brireren.Tests.Apps
{
    /// <summary>
    /// Check for updates with an update system whose install fails.
    /// </summary>
    public class CheckForUpdatesTests : AppsTest, IRestartApplicationService, IApplicationClosingService
    {
        private readonly FakeMessageService _messageService = new FakeMessageService();
        private readonly FailingInstall _updateSystem = new FailingInstall { CheckForUpdates = true };

        public CheckForUpdatesTests()
        {
            var serviceLocator = ServiceLocator.Default;
            // Registered as an instance, so the command works on this very object and the test can
            // read its install count afterwards.
            serviceLocator.RegisterInstance<IUpdateService>(_updateSystem);
            serviceLocator.RegisterInstance<IMessageService>(_messageService);
            serviceLocator.RegisterInstance<IRestartApplicationService>(this);
            serviceLocator.RegisterInstance<IApplicationClosingService>(this);
        }

        protected override void Restore()
        {
            var serviceLocator = ServiceLocator.Default;
            serviceLocator.RegisterType<IUpdateService, UpdateService>();
            serviceLocator.RegisterType<IMessageService, MessageService>();
            serviceLocator.RegisterType<IRestartApplicationService, RestartApplicationService>();
            serviceLocator.RegisterType<IApplicationClosingService, ApplicationClosingService>();
        }

        [Fact]
        public void AFailedInstallIsNotReportedAsAnUpdateAndIsTriedAgain()
        {
            var commandManager = new CommandManager();
            commandManager.CreateCommand("Application.CheckForUpdates");

            // Both runs pass "True". The second run must try the install again, which the count of
            // 2 proves.
            commandManager.GetCommand("Application.CheckForUpdates").Execute("True");
            commandManager.GetCommand("Application.CheckForUpdates").Execute("True");

            Assert.Equal(2, _updateSystem.Installs);
            Assert.DoesNotContain(_messageService.Messages, x => x.StartsWith("The app has been updated"));
        }

        /// <summary>
        /// Answers that no restart took place.
        /// </summary>
        public Task<bool> RestartAsync() => Task.FromResult(false);

        public bool IsClosing => false;
        public event AsyncEventHandler<EventArgs> ApplicationClosingAsync;
        /// <summary>
        /// The empty accessors drop any handler, so this event can never fire.
        /// </summary>
        public event EventHandler<EventArgs> ApplicationClosingCanceled { add { } remove { } }

        private class FailingInstall : InstalledUpdateSystem
        {
            public int Installs { get; private set; }

            /// <summary>
            /// Every check reports an update available or installed with version "2.0", so there is
            /// always something to install.
            /// </summary>
            public override Task<SquirrelResult> CheckForUpdatesAsync(SquirrelContext context) => Task.FromResult(new SquirrelResult { IsUpdateInstalledOrAvailable = true, NewVersion = "2.0" });

            public override Task<SquirrelResult> InstallAvailableUpdatesAsync(SquirrelContext context)
            {
                Installs++;
                // Returns a faulted task rather than throwing, so the failure shows up where the
                // caller awaits the install.
                return Task.FromException<SquirrelResult>(new InvalidOperationException("The update could not be downloaded"));
            }
        }
    }
}
