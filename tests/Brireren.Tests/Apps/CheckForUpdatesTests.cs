using System;
using System.Collections.Generic;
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
    /// Check for updates with an update system whose install fails (this class is the update system).
    /// </summary>
    public class CheckForUpdatesTests : AppsTest, IUpdateService, IRestartApplicationService, IApplicationClosingService
    {
        private readonly FakeMessageService _messageService = new FakeMessageService();
        private int _installs;

        public CheckForUpdatesTests()
        {
            var serviceLocator = ServiceLocator.Default;
            serviceLocator.RegisterInstance<IUpdateService>(this);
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

            commandManager.GetCommand("Application.CheckForUpdates").Execute("True");
            commandManager.GetCommand("Application.CheckForUpdates").Execute("True");

            Assert.Equal(2, _installs);
            Assert.DoesNotContain(_messageService.Messages, x => x.StartsWith("The app has been updated"));
        }

        public IEnumerable<UpdateChannel> AvailableChannels => Array.Empty<UpdateChannel>();
        public UpdateChannel CurrentChannel { get; set; }
        public bool CheckForUpdates { get; set; } = true;
        public bool IsUpdateSystemAvailable => true;
        public bool IsUpdatedInstalled => false;
        public event EventHandler<SquirrelEventArgs> UpdateInstalling { add { } remove { } }
        public event EventHandler<SquirrelEventArgs> UpdateInstalled { add { } remove { } }
        public event EventHandler<SquirrelProgressEventArgs> UpdateProgress { add { } remove { } }
        public void Initialize(IEnumerable<UpdateChannel> availableChannels, UpdateChannel defaultChannel, bool defaultCheckForUpdatesValue) => throw new NotSupportedException();
        public Task<SquirrelResult> CheckForUpdatesAsync(SquirrelContext context) => Task.FromResult(new SquirrelResult { IsUpdateInstalledOrAvailable = true, NewVersion = "2.0" });
        public Task<SquirrelResult> InstallAvailableUpdatesAsync(SquirrelContext context)
        {
            _installs++;
            return Task.FromException<SquirrelResult>(new InvalidOperationException("The update could not be downloaded"));
        }

        public Task<bool> RestartAsync() => Task.FromResult(false);

        public bool IsClosing => false;
        public event AsyncEventHandler<EventArgs> ApplicationClosingAsync;
        public event EventHandler<EventArgs> ApplicationClosingCanceled { add { } remove { } }
    }
}
