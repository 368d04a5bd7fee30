using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brireren.Hotfixing;
using Brireren.Services;
using Catel.IoC;
using Catel.Services;
using Xunit;

namespace Brireren.Tests.Ui
{
    public class OnceHotfix : IHotfix
    {
        public static int Runs;

        public bool AllowMultipleRuns => false;

        public Task ApplyHotfixAsync()
        {
            Runs++;
            return Task.CompletedTask;
        }
    }

    public class RepeatedHotfix : IHotfix
    {
        public static int Runs;

        public bool AllowMultipleRuns => true;

        public Task ApplyHotfixAsync()
        {
            Runs++;
            return Task.CompletedTask;
        }
    }

    public class GridDetector : IAppDetector
    {
        public string Name => "Grid";
        public string Description => string.Empty;
        public string Company => string.Empty;
        public string ExecutableName => "grid";
        public string DirectoryName => "grid";
        public string Abbreviation => "fg";
        public string Website => string.Empty;
        public string CopyrightUrl { get; set; }
        public string Documentation { get; set; }

        public Application FindApplication()
        {
            var application = new Application { Name = Name, Abbreviation = Abbreviation };
            application.Channels.Add(new ApplicationChannel { DeploymentChannel = DeploymentChannel.Stable, IsInstalled = true, Path = "/opt/grid/stable" });
            application.Channels.Add(new ApplicationChannel { DeploymentChannel = DeploymentChannel.Beta, IsInstalled = true, Path = "/opt/grid/beta" });
            return application;
        }
    }

    public class ServiceTests : IProcessService
    {
        private readonly List<string> _started = new List<string>();

        void IProcessService.StartProcess(ProcessContext processContext, Action<int> processCompletedCallback) => _started.Add(processContext.FileName + " " + processContext.Arguments);

        Task<ProcessResult> IProcessService.RunAsync(ProcessContext processContext) => throw new NotSupportedException();

        public ServiceTests()
        {
            Parts.Initialize(typeof(HotfixService));
        }

        [Fact]
        public async Task HotfixesRunOnceUnlessTheyAllowMore()
        {
            var hotfixService = ServiceLocator.Default.ResolveType<IHotfixService>();

            await hotfixService.ApplyHotfixesAsync("startup");
            await hotfixService.ApplyHotfixesAsync("shell created");

            Assert.Equal(1, OnceHotfix.Runs);
            Assert.Equal(2, RepeatedHotfix.Runs);
        }

        [Fact]
        public void GridViewerOpensAFileFromThePreferredElseTheHighestChannel()
        {
            var flexGridService = new FlexGridService(ServiceLocator.Default.ResolveType<IAppDetectorService>(), this);

            Assert.True(flexGridService.OpenFileInFlexGrid(@"C:\data\a b\", row: 3, columnName: "Name", preferredDeploymentChannel: DeploymentChannel.Beta));
            Assert.True(flexGridService.OpenDirectoryInFlexGrid("/data", "x", DeploymentChannel.Alpha));

            Assert.Equal(new[] { @"/opt/grid/beta ""C:\data\a b\\"" -r 3 -n ""Name""", @"/opt/grid/stable ""/data"" /tag ""x""" }, _started);
        }

        [Fact]
        public void LogicContextIsReleasedWhenTheLastScopeEnds()
        {
            var service = new LogicContextService();
            var events = new List<string>();
            service.ContextCreated += (sender, e) => events.Add("created " + e.Tag);
            service.ContextReleased += (sender, e) => events.Add("released " + e.Tag);

            using (service.DisposableContext("project"))
            {
                using (service.DisposableContext("project"))
                {
                }

                Assert.True(service.IsInContext("project"));
            }

            Assert.False(service.IsInContext("project"));
            Assert.Equal(new[] { "created project", "released project" }, events);
        }
    }
}
