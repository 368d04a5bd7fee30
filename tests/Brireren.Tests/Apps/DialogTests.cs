/*
 * Drives two dialogs through a fake UI visualizer whose FillIn callback plays the user on each
 * view model it is asked to show. One test changes a feature toggle through the manage command and
 * reads it back from a freshly loaded toggle service. The other runs the licence check with a
 * licence the dialog must refuse, and watches the program close. Services that the tests register
 * as instances are put back to their real types in Restore.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Brireren.FeatureToggles;
using Brireren.Services;
using Brireren.Tests.Shell;
using Catel;
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using Orc.FeatureToggles;
using Orc.FeatureToggles.ViewModels;
using Orc.LicenseManager;
using Orc.LicenseManager.ViewModels;
using Orchestra.Services;
using Xunit;

namespace Brireren.Tests.Apps
{
    /// <summary>
    /// Dialogs the program shows through the UI visualizer, with the user played by the fake visualizer.
    /// </summary>
    public class DialogTests : AppsTest
    {
        /// <summary>
        /// Registered as the UI visualizer for every test in the class; each test sets its own
        /// FillIn.
        /// </summary>
        private readonly FakeUIVisualizerService _uiVisualizerService = new FakeUIVisualizerService();

        public DialogTests()
        {
            ServiceLocator.Default.RegisterInstance<IUIVisualizerService>(_uiVisualizerService);
        }

        protected override void Restore()
        {
            ServiceLocator.Default.RegisterType<IUIVisualizerService, UIVisualizerService>();
            ServiceLocator.Default.RegisterType<IFeatureToggleService, FeatureToggleService>();
            ServiceLocator.Default.RegisterType<IApplicationInstanceNameService, ApplicationInstanceNameService>();
            ServiceLocator.Default.RegisterType<IApplicationInstanceService, ApplicationInstanceService>();
        }

        private static async Task<IFeatureToggleService> LoadFeatureTogglesAsync()
        {
            // Creates a new service on each call, so a second call reads what was stored rather
            // than what an earlier instance holds in memory.
            var featureToggleService = Resolve<ITypeFactory>().CreateInstance<FeatureToggleService>();
            await featureToggleService.InitializeAndLoadAsync();
            return featureToggleService;
        }

        [Fact]
        public async Task ManagingFeatureTogglesKeepsTheChangedValue()
        {
            // The loaded service is registered as IFeatureToggleService, the method's return type,
            // so the command container resolves this instance.
            ServiceLocator.Default.RegisterInstance(await LoadFeatureTogglesAsync());
            // Single throws unless exactly one toggle has that name.
            _uiVisualizerService.FillIn = viewModel => ((ManageFeatureTogglesViewModel)viewModel).Toggles.Single(x => x.Name == EltaRaAccountFeatureToggle.Name).Value = true;
            var commandManager = new CommandManager();
            commandManager.CreateCommand("FeatureToggles.Manage");
            // The container is not kept; the test relies on what its construction does to the
            // command manager.
            Resolve<ITypeFactory>().CreateInstanceWithParametersAndAutoCompletion<FeatureTogglesManageCommandContainer>(commandManager);

            commandManager.GetCommand("FeatureToggles.Manage").Execute(null);

            // The fallback is false, so true can only come from the stored value.
            Assert.True((await LoadFeatureTogglesAsync()).GetValue(EltaRaAccountFeatureToggle.Name, false));
        }

        [Fact]
        public async Task WithoutAValidLicenceTheLicenceDialogRefusesTheEnteredLicenceThreeTimesThenTheProgramCloses()
        {
            var licenseInfo = new Brireren.Licensing.LicenseInfo { ApplicationId = "grid", CompanyName = "Brireren", ProductName = "Grid" };
            var shown = new List<LicenseViewModel>();
            // Called each time the licence dialog is shown: it records the dialog and enters the
            // same licence text every time.
            _uiVisualizerService.FillIn = viewModel =>
            {
                shown.Add((LicenseViewModel)viewModel);
                ((LicenseViewModel)viewModel).License = "<License><Expiration>2099-01-01</Expiration></License>";
            };
            var messageService = new FakeMessageService();
            var closeApplicationService = new CloseApplication();
            var serviceLocator = ServiceLocator.Default;
            // One object stands in for both instance services and, further on, for the close and
            // account services it also implements.
            serviceLocator.RegisterInstance<IApplicationInstanceNameService>(closeApplicationService);
            serviceLocator.RegisterInstance<IApplicationInstanceService>(closeApplicationService);
            var typeFactory = Resolve<ITypeFactory>();
            var validation = new VisualLicenseValidationService(licenseInfo, serviceLocator, Resolve<Orc.LicenseManager.ILicenseValidationService>(),
                Resolve<ILicenseService>(), typeFactory.CreateInstance<EnsureStartupService>(), messageService, _uiVisualizerService, closeApplicationService,
                typeFactory.CreateInstanceWithParametersAndAutoCompletion<Brireren.Licensing.LicenseInfoService>(licenseInfo), new FakeDispatcherService(), closeApplicationService);

            await validation.CheckLicenseAsync();

            // Expects three refusals, each with the same signature message, then a single message
            // to the user and a close.
            Assert.Equal(3, shown.Count);
            Assert.All(shown, x => Assert.Equal("The licence signature cannot be verified", x.ValidationMessage));
            Assert.Equal("The license is invalid, please contact sales or support", Assert.Single(messageService.Messages));
            Assert.True(closeApplicationService.IsClosed);
        }

        /// <summary>
        /// Closing the program: no account service, and the instance services that are released before closing.
        /// </summary>
        private class CloseApplication : ICloseApplicationService, IApplicationInstanceNameService, IApplicationInstanceService, IAccountService
        {
            /// <summary>
            /// Set only by CloseAsync, so it shows whether the licence check closed the program.
            /// </summary>
            public bool IsClosed { get; private set; }

            public Task CloseAsync()
            {
                IsClosed = true;
                return Task.CompletedTask;
            }

            /// <summary>
            /// With the account service off and unavailable, the account, the names and the HTTP
            /// client are all empty or null.
            /// </summary>
            public bool IsEnabled => false;

            public event AsyncEventHandler<EventArgs> UpdatedAsync;

            public IEnumerable<string> GetNames() => Array.Empty<string>();

            public string GetNameByProject(string projectLocation) => null;

            public string GetFallbackName() => null;

            public Task EnableAsync() => Task.CompletedTask;

            public Task DisableAsync() => Task.CompletedTask;

            public void Lock()
            {
            }

            public void Unlock()
            {
            }

            public bool IsAvailable => false;

            public Account Account => null;

            public event EventHandler<EventArgs> AccountUpdated;

            public Task<HttpClient> GetHttpClientAsync() => Task.FromResult<HttpClient>(null);

            public Task LoginAsync() => Task.CompletedTask;

            public Task LogoutAsync() => Task.CompletedTask;

            public Task UpdateAsync() => Task.CompletedTask;
        }
    }
}
