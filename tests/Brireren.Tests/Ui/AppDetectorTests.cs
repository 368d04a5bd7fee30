/*
 * Checks how the program finds the suite's products from install folders and what the grid viewer,
 * restart and product suite code do with them. Each test writes empty files into a GUID-named temp
 * folder set as XDG_DATA_HOME and resolves the detector service from ServiceLocator.Default. The
 * test class also implements the process, navigation, instance and startup interfaces itself, so
 * it can be handed to FlexGridService and RestartApplicationService. The members those services
 * are expected to call append to _calls, and the tests compare that list in order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Threading.Tasks;
using Brireren.Services;
using Brireren.ViewModels;
using Catel;
using Catel.IoC;
using Catel.Services;
using Orc.CommandLine;
using Orchestra.Services;
using Xunit;

namespace Brireren.Tests.Ui
{
    /// <summary>
    /// The suite's products as the program finds them: installs are made in a folder that stands in for the user's
    /// local application data folder (XDG_DATA_HOME, which .NET reads for it on Linux).
    /// </summary>
    public class AppDetectorTests : IDisposable, IProcessService, INavigationService, ICloseApplicationService,
        IApplicationInstanceNameService, IApplicationInstanceService, ICommandLineService, IEnsureStartupService
    {
        /// <summary>
        /// Saved before the constructor changes the variable so that Dispose can restore it.
        /// </summary>
        private readonly string _previousDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        /// <summary>
        /// A new GUID per test instance keeps one test's installs out of another's.
        /// </summary>
        private readonly string _localAppData = Path.Combine(Path.GetTempPath(), "appdetectors-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Records each call made through this class's own interface members, in call order; the
        /// restart and grid viewer tests assert the full sequence.
        /// </summary>
        private readonly List<string> _calls = new List<string>();

        public AppDetectorTests()
        {
            Directory.CreateDirectory(_localAppData);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _localAppData);

            // Runs before any test resolves IAppDetectorService, so every resolve below happens
            // after it.
            Parts.Initialize(typeof(AppDetectorService));
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _previousDataHome);
            // The recursive delete also removes every folder and file that Install created.
            Directory.Delete(_localAppData, true);
        }

        /// <summary>
        /// Resolved again on each access instead of being kept in a field.
        /// </summary>
        private static IAppDetectorService AppDetectorService => ServiceLocator.Default.ResolveType<IAppDetectorService>();

        /// <summary>
        /// Creates the folder under the data folder, or reuses it if it exists, and writes empty
        /// files. The executable goes last, and its full path is returned for comparison with the
        /// detected channel's Path. The tests show that the presence of the executable in a
        /// product's folder is enough for it to be found.
        /// </summary>
        private string Install(string folder, string executable, params string[] otherFiles)
        {
            var directory = Directory.CreateDirectory(Path.Combine(_localAppData, folder)).FullName;
            foreach (var file in otherFiles.Append(executable))
            {
                File.WriteAllText(Path.Combine(directory, file), string.Empty);
            }

            return Path.Combine(directory, executable);
        }

        [Fact]
        public void TheScanAsksTheSuitesDetectors()
        {
            // Only detectors that are in the suite and are not infrastructure are compared, sorted
            // by abbreviation so that the list order doesn't matter.
            var suite = AppDetectorService.GetAvailableAppDetectors().Where(x => x.IsEltaRaApp() && !x.IsInfrastructureApp())
                .Select(x => x.Abbreviation).OrderBy(x => x);

            Assert.Equal(new[] { "A", "CHAM", "CTE", "DV", "EI", "ES", "FG", "FS", "LE", "LV", "M", "R", "SA", "SL" }, suite);
        }

        [Fact]
        public void ChannelsAreFoundInTheirFoldersAndAProductWithoutThemIsNotInstalled()
        {
            var stable = Install("FlexGrid", "FlexGrid.exe", "update.exe");
            var beta = Install("FlexGrid_beta", "FlexGrid.exe", "update.exe");
            // The alpha folder has only update.exe and no FlexGrid.exe, so the expected channels
            // below leave alpha out.
            Install("FlexGrid_alpha", "update.exe");

            var detectors = AppDetectorService.GetAvailableAppDetectors().ToList();
            var flexGrid = detectors.Single(x => x.Abbreviation == "FG").FindApplication();
            var dataValidator = detectors.Single(x => x.Abbreviation == "DV").FindApplication();

            Assert.True(flexGrid.IsInstalled);
            // Channels are expected beta first, then stable, even though stable was installed
            // first.
            Assert.Equal(new[] { (DeploymentChannel.Beta, Path.GetDirectoryName(beta), beta), (DeploymentChannel.Stable, Path.GetDirectoryName(stable), stable) },
                flexGrid.Channels.Select(x => (x.DeploymentChannel, x.Directory, x.Path)));
            Assert.False(dataValidator.IsInstalled);
        }

        [Fact]
        public void GridViewerOpensAFileFromThePreferredElseTheHighestChannel()
        {
            var stable = Install("FlexGrid", "FlexGrid.exe");
            var beta = Install("FlexGrid_beta", "FlexGrid.exe");
            var flexGridService = new FlexGridService(AppDetectorService, this);

            // Beta is preferred and installed, so the beta executable gets the call. The path's
            // trailing backslash comes out doubled inside the quotes, so it doesn't escape the
            // closing quote under the usual Windows argument rules.
            Assert.True(flexGridService.OpenFileInFlexGrid(@"C:\data\a b\", row: 3, columnName: "Name", preferredDeploymentChannel: DeploymentChannel.Beta));
            // Alpha is preferred but not installed, and the expected call goes to the stable
            // executable.
            Assert.True(flexGridService.OpenDirectoryInFlexGrid("/data", "x", DeploymentChannel.Alpha));

            Assert.Equal(new[] { beta + @" ""C:\data\a b\\"" -r 3 -n ""Name""", stable + @" ""/data"" /tag ""x""" }, _calls);
        }

        [Fact]
        public async Task RestartStartsTheInstalledCopyOfTheRunningExecutableInItsChannel()
        {
            Install("ProductSuiteManager", "ProductSuiteManager.exe");
            var runningExecutable = Install("ProductSuiteManager_beta", "ProductSuiteManager.exe");
            // The running program is the manager's own assembly, started as the beta channel's executable.
            File.Copy(Assembly.Load("ProductSuiteManager").Location, runningExecutable, true);
            // The load context is collectible, so it can be unloaded in the finally block after
            // the entry assembly is switched back.
            var loadContext = new AssemblyLoadContext("restart", true);
            var entryAssembly = Assembly.GetEntryAssembly();
            // Makes the copied file at the beta path the running program's entry assembly, so the
            // restart service sees itself running from the beta channel.
            Assembly.SetEntryAssembly(loadContext.LoadFromAssemblyPath(runningExecutable));

            try
            {
                // This class is passed for each of the service's interface dependencies, so all of
                // its calls come back here.
                var restartApplicationService = new RestartApplicationService(AppDetectorService, this, this, this, this, this, this, this);

                Assert.True(await restartApplicationService.RestartAsync());
            }
            finally
            {
                Assembly.SetEntryAssembly(entryAssembly);
                loadContext.Unload();
            }

            // Expected order: startup confirmed, instance names disabled, instance unlocked, the
            // same beta executable started with the current command line, then the application
            // closed.
            Assert.Equal(new[] { "confirmed", "names disabled", "unlocked", runningExecutable + " -skipupdates", "closed" }, _calls);
        }

        void IProcessService.StartProcess(ProcessContext processContext, Action<int> processCompletedCallback) => _calls.Add(processContext.FileName + " " + processContext.Arguments);

        /// <summary>
        /// Members that throw NotSupportedException are ones these tests don't expect to be
        /// reached. Only the recording members return normally.
        /// </summary>
        Task<ProcessResult> IProcessService.RunAsync(ProcessContext processContext) => throw new NotSupportedException();

        bool INavigationService.CloseApplication()
        {
            _calls.Add("closed");
            return true;
        }

        Task ICloseApplicationService.CloseAsync() => throw new NotSupportedException();

        IEnumerable<string> IApplicationInstanceNameService.GetNames() => throw new NotSupportedException();

        string IApplicationInstanceNameService.GetNameByProject(string projectLocation) => throw new NotSupportedException();

        string IApplicationInstanceNameService.GetFallbackName() => throw new NotSupportedException();

        Task IApplicationInstanceNameService.EnableAsync() => throw new NotSupportedException();

        Task IApplicationInstanceNameService.DisableAsync()
        {
            _calls.Add("names disabled");
            return Task.CompletedTask;
        }

        bool IApplicationInstanceNameService.IsEnabled => true;

        event AsyncEventHandler<EventArgs> IApplicationInstanceNameService.UpdatedAsync { add { } remove { } }

        void IApplicationInstanceService.Lock() => throw new NotSupportedException();

        void IApplicationInstanceService.Unlock() => _calls.Add("unlocked");

        /// <summary>
        /// The restart test expects this exact string after the executable path in the started
        /// process.
        /// </summary>
        string ICommandLineService.GetCommandLine() => "-skipupdates";

        /// <summary>
        /// Returns false, and the restart test expects ConfirmApplicationStartedSuccessfully to be
        /// the first recorded call.
        /// </summary>
        bool IEnsureStartupService.SuccessfullyStarted => false;

        void IEnsureStartupService.ConfirmApplicationStartedSuccessfully() => _calls.Add("confirmed");

        [Fact]
        public async Task ProductSuiteListsTheSuitesProductsThatAreNotInstalled()
        {
            // Only FlexGrid is installed, so FG must be the sole installed entry, and
            // DataValidator, with no folder, must show up among those not installed.
            Install("FlexGrid", "FlexGrid.exe");
            var viewModel = new ProductSuiteViewModel(AppDetectorService);
            await viewModel.InitializeViewModelAsync();

            Assert.Equal(new[] { "FG" }, viewModel.InstalledApplications.Select(x => x.Abbreviation));
            Assert.Contains(viewModel.NotInstalledApplications, x => x.Abbreviation == "DV");
        }
    }
}
