/*
 * Tests the product suite manager's command-line parsing, cached downloads, legacy release list
 * parsing, action queue commands, major-update confirmation, batch serialization and the rule that
 * pairs each action with its runner. The class itself is registered as the IMessageService, so
 * every question the code under test asks is answered with _answer and counted in _questions.
 * Download tests use Server, an HttpListener on a free loopback port, together with
 * CacheDownloadService, whose cache is a new temporary folder per instance. Everything else
 * resolves from ServiceLocator.Default after the program's start-up registrations have run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using Brireren.Deployments;
using Catel.IoC;
using Catel.MVVM;
using Catel.Reflection;
using Catel.Services;
using Orc.CommandLine;
using Orc.FileSystem;
using ProductSuiteManager;
using ProductSuiteManager.CommandLine;
using ProductSuiteManager.Managers;
using ProductSuiteManager.Services;
using SemVersion;
using Xunit;

namespace Brireren.Tests.ProductSuiteManager
{
    /// <summary>
    /// Product and ReleaseChannel register BitmapSource properties when first used, so nothing that holds a product
    /// runs without WPF (scan, offered actions, update all, runners, fixers): these tests take the parts below them.
    /// </summary>
    public class ProductSuiteManagerTests : IMessageService
    {
        /// <summary>
        /// Questions are answered No unless a test changes this; each test gets a new instance, so
        /// the answer starts at No every time.
        /// </summary>
        private MessageResult _answer = MessageResult.No;
        private int _questions;

        public ProductSuiteManagerTests()
        {
            Parts.Initialize(typeof(DeploymentCatalog));
            // Runs the module constructor of the module that defines IFileService, which the
            // runtime would otherwise run only when that module is first used.
            RuntimeHelpers.RunModuleConstructor(typeof(IFileService).Module.ModuleHandle);
            ServiceLocator.Default.RegisterInstance<IMessageService>(this);

            // The services the program registers at start-up.
            var initialization = RuntimeHelpers.GetUninitializedObject(typeof(ApplicationInitializationService));
            // The object is created without running its constructor, and only its non-public
            // RegisterTypes is invoked on the default locator. This gives the program's service
            // registrations without the rest of its start-up.
            typeof(ApplicationInitializationService).GetMethod("RegisterTypes", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(initialization, new object[] { ServiceLocator.Default });
        }

        [Fact]
        public void CommandLineSwitchesAreParsed()
        {
            var context = new ProductSuiteManagerCommandLineContext();
            // -f takes the next argument, a path containing a space, as one file name, and -dr
            // sets the dry-run flag.
            ServiceLocator.Default.ResolveType<ICommandLineParser>().Parse(new[] { "-skipupdates", "-f", @"C:\Users\me\batches\batch 1.xml", "-dr" }, context);

            Assert.True(context.SkipUpdates && context.IsDryRun);
            Assert.Equal(@"C:\Users\me\batches\batch 1.xml", context.FileName);
        }

        [Fact]
        public async Task CatalogIsDownloadedOnceIntoTheCacheFromAGzipReply()
        {
            // One target, group, channel and release: just enough to show that parsing reached the
            // release name.
            const string Json = @"{ ""Targets"": [ { ""Name"": ""Squirrel"", ""Groups"": [ { ""Name"": ""all"", ""Channels"": [ { ""Name"": ""Beta"", ""Releases"": [ { ""Name"": ""2.0.0-beta0003"" } ] } ] } ] } ] }";
            var downloadService = new CacheDownloadService();
            // The cached file sits under the cache folder at the relative path passed to
            // DownloadFileAsync below.
            var file = Path.Combine(downloadService.Cache, "releaseinfo", "flex-grid", "catalog.json");
            var markerWhileDownloading = false;
            using var server = new Server(context =>
            {
                // Records whether the .downloading marker exists while the request is being
                // served, which shows the marker is written before the body arrives.
                markerWhileDownloading = File.Exists(file + ".downloading");
                // The body is sent gzip-compressed with its Content-Encoding header. The cached
                // file is parsed as JSON later, so it must hold the decompressed text.
                context.Response.AddHeader("Content-Encoding", "gzip");
                using var compressed = new MemoryStream();
                // Disposing the GZipStream before ToArray writes its final block into the buffer.
                using (var gzip = new GZipStream(compressed, CompressionLevel.Fastest))
                {
                    gzip.Write(Encoding.UTF8.GetBytes(Json));
                }

                return compressed.ToArray();
            });

            // Both calls return the cache path; one request on the server shows the second call
            // was served from the cache.
            for (var i = 0; i < 2; i++)
            {
                Assert.Equal(file, await downloadService.DownloadFileAsync(server.Url + "catalog.json", "releaseinfo/flex-grid/catalog.json"));
            }

            Assert.Equal(1, server.Requests);
            // The marker exists during the download and is removed once it succeeds.
            Assert.True(markerWhileDownloading && !File.Exists(file + ".downloading"));
            var catalog = await ServiceLocator.Default.ResolveType<Brireren.Deployments.IDeploymentCatalogService>().ParseCatalogAsync(File.ReadAllText(file));
            Assert.Equal("2.0.0-beta0003", catalog.Targets[0].Groups[0].Channels[0].Releases[0].Name);
        }

        [Fact]
        public async Task FailedDownloadKeepsItsMarkerAndIsFetchedAgain()
        {
            // The handler captures fail, so changing it later changes the status code of the next
            // reply.
            var fail = true;
            using var server = new Server(context =>
            {
                context.Response.StatusCode = fail ? 500 : 200;
                return Encoding.UTF8.GetBytes("setup");
            });
            var downloadService = new CacheDownloadService();
            var file = Path.Combine(downloadService.Cache, "fg.exe");

            // A 500 reply makes the download throw HttpRequestException and leaves the
            // .downloading marker behind.
            await Assert.ThrowsAsync<HttpRequestException>(() => downloadService.DownloadFileAsync(server.Url + "fg.exe", "fg.exe"));
            Assert.True(File.Exists(file + ".downloading"));

            fail = false;
            // Because the marker is still there, the file is requested again rather than taken
            // from the cache, which is why the server counts two requests.
            await downloadService.DownloadFileAsync(server.Url + "fg.exe", "fg.exe");
            Assert.Equal("setup", File.ReadAllText(file));
            Assert.Equal(2, server.Requests);
        }

        [Fact]
        public async Task LegacyReleaseListGivesTheFullPackagesOfTheChannel()
        {
            // Each line holds a hash, a file name and a number, with \n or \r\n line endings. The
            // delta package is skipped, so two of the three lines remain, with versions read from
            // the file names. For the Beta channel, the relative name gets the beta/ folder in
            // front.
            var releases = await ServiceLocator.Default.ResolveType<IReleaseInfoParserService>().ParseReleasesAsync(
                "AB12 FlexGrid-1.2.0-full.nupkg 100\nCD34 FlexGrid-1.3.0-beta0002-delta.nupkg 10\r\nEF56 FlexGrid-1.3.0-beta0002-full.nupkg 100\n", DeploymentChannel.Beta);

            Assert.Equal(new[] { "1.2.0", "1.3.0-beta0002" }, releases.Select(x => x.Version.ToString()));
            Assert.Equal(("EF56", "beta/FlexGrid-1.3.0-beta0002-full.nupkg"), (releases[1].Hash, releases[1].RelativeFileName));
        }

        [Fact]
        public void QueueCommandsAddRemoveClearAndApply()
        {
            // The four commands are created under these names before they are executed; the test
            // drives the action manager only through them.
            var commandManager = new CommandManager();
            foreach (var name in new[] { "Add", "Remove", "Clear", "Apply" })
            {
                commandManager.CreateCommand("Actions." + name);
            }

            var actionManager = ServiceLocator.Default.ResolveType<IActionManager>();
            var states = new List<ApplicationState>();
            ServiceLocator.Default.ResolveType<IApplicationStateService>().StateChanged += (sender, e) => states.Add(e.NewState);
            var update = new QueuedAction("FG_Beta_Update");
            var uninstall = new QueuedAction("FG_Stable_Uninstall");

            // The four adds are update, a second action with the same Id, a group and uninstall.
            // Only update and uninstall end up queued, so both a duplicate Id and a group are left
            // out.
            foreach (var action in new IReleaseChannelAction[] { update, new QueuedAction(update.Id), new ReleaseChannelActionGroup { Name = "Update" }, uninstall })
            {
                commandManager.GetCommand("Actions.Add").Execute(action);
            }

            Assert.Equal(new[] { update, uninstall }, actionManager.GetActions());
            commandManager.GetCommand("Actions.Remove").Execute(update);
            Assert.Equal(new[] { uninstall }, actionManager.GetActions());

            // Apply moves the application state once, to Apply, and Clear then empties the queue;
            // with nothing queued, Apply can no longer execute.
            commandManager.GetCommand("Actions.Apply").Execute(null);
            commandManager.GetCommand("Actions.Clear").Execute(null);
            Assert.Equal(new[] { ApplicationState.Apply }, states);
            Assert.Empty(actionManager.GetActions());
            Assert.False(commandManager.GetCommand("Actions.Apply").CanExecute(null));
        }

        [Fact]
        public async Task MajorUpdateIsQueuedOnlyWhenTheUserAgrees()
        {
            // An update to a different group asks first, and with the default No answer it is not
            // added.
            Assert.False(await new UpdateUsingSquirrelReleaseChannelAction { IsDifferentGroup = true }.CanAddAsync());

            _answer = MessageResult.Yes;
            Assert.True(await new UpdateUsingSquirrelReleaseChannelAction { IsDifferentGroup = true }.CanAddAsync());
            // An update within the same group is added without asking, so both counted questions
            // come from the different-group cases.
            Assert.True(await new UpdateUsingSquirrelReleaseChannelAction().CanAddAsync());
            Assert.Equal(2, _questions);
        }

        [Fact]
        public async Task SavedBatchNamesTheProductItNeedsToRestore()
        {
            var service = ServiceLocator.Default.ResolveType<IActionSerializationService>();
            using var stream = new MemoryStream();
            // FG names a product that is not in the empty product list passed to DeserializeAsync
            // below.
            var action = new UpdateUsingSquirrelReleaseChannelAction { ProductAbbreviation = "FG", DeploymentChannel = DeploymentChannel.Beta, Version = SemanticVersion.Parse("2.1.0"), GroupName = "2" };
            await service.SerializeAsync(stream, new List<IReleaseChannelAction> { action });
            Assert.Contains("2.1.0", Encoding.UTF8.GetString(stream.ToArray()));

            // Rewinding reads back the saved batch. With no product to restore it against,
            // deserializing throws and names the abbreviation in quotes.
            stream.Position = 0;
            var exception = await Assert.ThrowsAsync<ProductSuiteManagerException>(() => service.DeserializeAsync(stream, new List<Product>()));
            Assert.Contains("'FG'", exception.Message);
        }

        [Fact]
        public void ApplyFindsARunnerForEveryActionByItsName()
        {
            // Every concrete ReleaseChannelActionBase type is found through the type cache, and
            // seven are expected.
            var actionTypes = TypeCache.GetTypes(x => !x.IsAbstract && typeof(ReleaseChannelActionBase).IsAssignableFrom(x));

            Assert.Equal(7, actionTypes.Length);
            // For each action type, a type named as its full name plus Runner must exist, be
            // creatable by the type factory and implement IReleaseChannelActionRunner.
            Assert.All(actionTypes, x => Assert.IsAssignableFrom<IReleaseChannelActionRunner>(TypeFactory.Default.CreateInstance(TypeCache.GetTypeWithoutAssembly(x.FullName + "Runner"))));
        }

        Task<MessageResult> IMessageService.ShowAsync(string message, string caption, MessageButton button, MessageImage icon)
        {
            _questions++;
            return Task.FromResult(_answer);
        }

        /// <summary>
        /// Other message kinds throw, so a test fails if the code under test shows an error,
        /// warning or information message.
        /// </summary>
        Task<MessageResult> IMessageService.ShowErrorAsync(string message, string caption) => throw new NotSupportedException();

        Task<MessageResult> IMessageService.ShowWarningAsync(string message, string caption) => throw new NotSupportedException();

        Task<MessageResult> IMessageService.ShowInformationAsync(string message, string caption) => throw new NotSupportedException();

        /// <summary>
        /// The download service with its cache in a folder of the test's own.
        /// </summary>
        private class CacheDownloadService : DownloadService
        {
            public CacheDownloadService()
                : base(ServiceLocator.Default.ResolveType<IDirectoryService>(), ServiceLocator.Default.ResolveType<IFileService>())
            {
            }

            /// <summary>
            /// A new GUID-named folder under the temp path, fixed once per instance.
            /// </summary>
            public string Cache { get; } = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

            /// <summary>
            /// Overriding the cache directory is what points the download service at that folder.
            /// </summary>
            protected override string GetCacheDirectory() => Cache;
        }

        /// <summary>
        /// An action told apart only by its Id. It always reports the Beta channel and the FG
        /// product, needs no downloads and can always be added.
        /// </summary>
        private class QueuedAction : IReleaseChannelAction
        {
            public QueuedAction(string id) => Id = id;

            public string Id { get; }
            public ReleaseChannel ReleaseChannel => null;
            public DeploymentChannel DeploymentChannel => DeploymentChannel.Beta;
            public string Name => Id;
            public string ProductAbbreviation => "FG";
            public string Description => Id;
            public bool RequiresElevatedPermissions => false;
            public Task<bool> CanAddAsync() => Task.FromResult(true);
            public List<DownloadInfo> GetDownloads() => new List<DownloadInfo>();
        }

        /// <summary>
        /// Serves every request on 127.0.0.1 with the reply the test gives.
        /// </summary>
        private sealed class Server : IDisposable
        {
            private readonly HttpListener _listener = new HttpListener();

            public Server(Func<HttpListenerContext, byte[]> reply)
            {
                // Starting a TcpListener on port 0 lets the system pick a free port, which is read
                // and then released for the HttpListener.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
                probe.Stop();

                // HttpListener prefixes must end with a slash, as Url does.
                _listener.Prefixes.Add(Url);
                _listener.Start();
                // The background loop serves one request at a time: it counts the request, builds
                // the test's body, writes it and closes the response. Dispose closes the listener,
                // which ends the loop.
                Task.Run(async () =>
                {
                    while (_listener.IsListening)
                    {
                        var context = await _listener.GetContextAsync();
                        // Requests are counted before the reply is built, so failed replies count
                        // too.
                        Requests++;
                        var body = reply(context);
                        await context.Response.OutputStream.WriteAsync(body);
                        context.Response.Close();
                    }
                });
            }

            public string Url { get; }

            /// <summary>
            /// The background loop writes this; the test reads it after its awaited download has
            /// received the reply.
            /// </summary>
            public int Requests { get; private set; }

            public void Dispose() => _listener.Close();
        }
    }
}
