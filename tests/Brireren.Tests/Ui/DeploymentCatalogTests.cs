/*
 * Parses a small deployment catalog and picks deployment groups from it. It also downloads the
 * catalog over HTTP from a local listener. Both tests use the catalog service that
 * ServiceLocator.Default resolves after Parts.Initialize has been called in the constructor.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Brireren.Deployments;
using Catel.IoC;
using Xunit;

namespace Brireren.Tests.Ui
{
    public class DeploymentCatalogTests
    {
        /// <summary>
        /// One Squirrel target with a group named "4", whose Stable channel has a single release
        /// with only a full package, and an empty group named "all".
        /// </summary>
        private const string Json = @"{ ""Targets"": [ { ""Name"": ""Squirrel"", ""Groups"": [
  { ""Name"": ""4"", ""Channels"": [ { ""Name"": ""Stable"", ""Releases"": [ { ""Name"": ""4.2.0"", ""Full"": { ""RelativeFileName"": ""app-4.2.0-full.nupkg"", ""Size"": 10 } } ] } ] },
  { ""Name"": ""all"", ""Channels"": [] } ] } ] }";

        private readonly IDeploymentCatalogService _service;

        public DeploymentCatalogTests()
        {
            Parts.Initialize(typeof(DeploymentCatalog));
            _service = ServiceLocator.Default.ResolveType<IDeploymentCatalogService>();
        }

        [Fact]
        public async Task CatalogGivesTheGroupOfTheMajorVersionElseAll()
        {
            var catalog = await _service.ParseCatalogAsync(Json);

            // A prerelease version still selects the group named after its major version, 4.
            var group = catalog.GetCurrentDeploymentGroup(DeploymentTargetType.Squirrel, "4.2.1-beta");
            Assert.Equal("4", group.Name);
            var release = group.Channels[0].Releases[0];
            Assert.Equal(DeploymentChannel.Stable, group.Channels[0].Channel);
            Assert.True(release.HasFull && !release.HasDelta);

            // No group is named 5, so the "all" group is chosen. A target type missing from the
            // catalog gives a null group.
            Assert.Equal("all", catalog.GetCurrentDeploymentGroup(DeploymentTargetType.Squirrel, "5.0").Name);
            Assert.Null(catalog.GetCurrentDeploymentGroup(DeploymentTargetType.Msix, "4.0"));
            // For a target type missing from the catalog, GetDeploymentTarget returns a target
            // with empty Groups rather than null, since reading Groups doesn't throw.
            Assert.Empty(catalog.GetDeploymentTarget(DeploymentTargetType.InnoSetup).Groups);
        }

        [Fact]
        public async Task CatalogIsDownloadedFromTheApplicationsUrlAndEmptyWhenMissing()
        {
            // Binding to port 0 makes the OS pick a free port. The listener is stopped right away
            // so HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();

            using var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            var serving = Task.Run(async () =>
            {
                // Serves exactly two requests, one per GetCatalogAsync call below. A third request
                // would get no answer.
                for (var i = 0; i < 2; i++)
                {
                    var context = await listener.GetContextAsync();
                    // Only /catalog.json gets the catalog with 200. Any other path gets an empty
                    // body with 404.
                    var found = context.Request.Url.AbsolutePath == "/catalog.json";
                    context.Response.StatusCode = found ? 200 : 404;
                    var body = Encoding.UTF8.GetBytes(found ? Json : string.Empty);
                    await context.Response.OutputStream.WriteAsync(body);
                    context.Response.Close();
                }
            });

            var catalog = await _service.GetCatalogAsync(new Application { DeploymentCatalogUrl = url + "catalog.json" });
            Assert.Equal(DeploymentTargetType.Squirrel, Assert.Single(catalog.Targets).Target);

            // A 404 is expected to give a catalog with no targets, not an exception.
            Assert.Empty((await _service.GetCatalogAsync(url + "missing.json")).Targets);
            // Waiting on the server task makes sure both requests were answered and brings up any
            // error raised while serving.
            await serving;
        }
    }
}
