/*
 * Tests the release notes service against a local HTTP listener that plays the notes server. A
 * history saved beforehand in the roaming data folder is merged with the notes the listener sends
 * back. The test then checks the request path, the order of releases and of notes, and how often
 * the update event fires. It also checks that the saved history still answers once the listener
 * has closed. The constructor sets up the parts and registers an application info, which Restore
 * removes again.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using Brireren.Models;
using Brireren.Services;
using Catel.Configuration;
using Catel.IO;
using Catel.IoC;
using Catel.Runtime.Serialization.Xml;
using Catel.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Brireren.Tests.Apps
{
    public class ReleaseNotesTests : AppsTest
    {
        /// <summary>
        /// Starts the parts up to 004 in the program's order, with an application info built without its constructor
        /// (which reads the program's icon, a WPF image).
        /// </summary>
        public ReleaseNotesTests()
        {
            Parts.Initialize(typeof(Brireren.DataValidation.IDataSource), typeof(Brireren.Licensing.LicenseInfo), typeof(Brireren.DataValidation.Validator),
                typeof(DocumentationUrls), typeof(Brireren.Printing.PrintContext), typeof(ReleaseNotesService));
            // GetUninitializedObject skips every constructor and field initializer, so General has
            // to be set through reflection afterwards. Only a name and a company are given to it.
            var applicationInfo = (ApplicationInfo)RuntimeHelpers.GetUninitializedObject(typeof(ApplicationInfo));
            var general = (GeneralInfo)RuntimeHelpers.GetUninitializedObject(typeof(GeneralInfo));
            (general.Name, general.Company) = ("Brireren tests", "Brireren");
            typeof(ApplicationInfo).GetProperty(nameof(ApplicationInfo.General)).SetValue(applicationInfo, general);
            ServiceLocator.Default.RegisterInstance(applicationInfo);
        }

        protected override void Restore() => ServiceLocator.Default.RemoveType<ApplicationInfo>();

        [Fact]
        public async Task ReceivedNotesAreFiledUnderTheirReleasesAndTheSavedHistoryStaysWithoutTheServer()
        {
            // This release is saved before the service runs. The listener also sends note 3 with
            // fix version 0.9.0, and the asserts expect it to stay a single note under this
            // release.
            var saved = new Release { Version = "0.9.0", ReleaseDate = new DateTimeOffset(2020, 1, 1, 0, 0, 0, TimeSpan.Zero) };
            saved.ReleaseNotes.Add(new ReleaseNote { Id = "3", Title = "Old fix" });
            var history = new ReleaseHistory();
            history.Releases.Add(saved);
            using (var stream = File.Create(System.IO.Path.Combine(Resolve<IAppDataService>().GetApplicationDataDirectory(ApplicationDataTarget.UserRoaming), "ReleaseHistory.xml")))
            {
                Resolve<IXmlSerializer>().Serialize(history, stream);
            }

            // Binding to port 0 lets the operating system pick a free port. The probe is stopped
            // at once so that the HttpListener can take the same port for the server address.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            // The service is pointed at the listener through this roaming setting, which is set
            // before the service is resolved and called.
            Resolve<IConfigurationService>().SetRoamingValue(AppSettings.Application.General.ReleaseNotesServer, url);
            string path = null, currentVersion = null;
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            // Runs on a thread-pool thread. It writes path and currentVersion, which the asserts
            // read after the service call has had its reply.
            var serving = Task.Run(async () =>
            {
                // Answers two requests with the same notes, then stops.
                for (var i = 0; i < 2; i++)
                {
                    var context = await listener.GetContextAsync();
                    path = context.Request.Url.AbsolutePath;
                    // The request body is JSON that carries the client's current version. It is
                    // echoed back as the fix version of notes 7 and 5, so those two notes make up
                    // a release named after the running version.
                    currentVersion = (string)JObject.Parse(await new StreamReader(context.Request.InputStream).ReadToEndAsync())["CurrentVersion"];
                    var fix = new[] { new { Name = currentVersion, ReleaseDate = DateTimeOffset.Now } };
                    // Note 7 is listed before note 5, but note 5 closed a day earlier. The asserts
                    // expect 5 before 7 within the release.
                    var notes = new object[]
                    {
                        new { Id = "3", Title = "Old fix", FixVersions = new[] { new { Name = "0.9.0" } } },
                        new { Id = "7", Title = "Later fix", ClosedDateTime = DateTimeOffset.Now, FixVersions = fix },
                        new { Id = "5", Title = "Earlier fix", ClosedDateTime = DateTimeOffset.Now.AddDays(-1), FixVersions = fix },
                    };
                    await context.Response.OutputStream.WriteAsync(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(notes)));
                    context.Response.Close();
                }

                listener.Close();
            });
            var service = Resolve<IReleaseNotesService>();
            var updated = 0;
            service.ReleaseNotesUpdated += (sender, e) => updated++;

            // The first call reaches the listener. The asserts expect releases newest first, with
            // the running version ahead of 0.9.0.
            var releases = await service.GetAllReleaseNotesAsync();
            Assert.Equal("/api/releasenotes/generate", path);
            Assert.Equal(new[] { currentVersion, "0.9.0" }, releases.Select(x => x.Version));
            Assert.Equal(new[] { "5", "7" }, releases[0].ReleaseNotes.Select(x => x.Id));
            Assert.Equal("3", Assert.Single(releases[1].ReleaseNotes).Id);
            var firstUsedOn = releases[0].FirstUsedOn;
            Assert.NotNull(firstUsedOn);
            // The event fires once, for the fetch that brought new notes.
            Assert.Equal(1, updated);

            // The same notes again add nothing; the history read back from the file keeps the first use.
            Assert.Equal(firstUsedOn, (await service.GetLatestReleaseNotesAsync()).FirstUsedOn);
            Assert.Equal(1, updated);
            // Waits until the listener has answered both requests and closed. The next call then
            // has no server to reach, yet the asserts expect the same two releases and no further
            // event.
            await serving;

            releases = await service.GetAllReleaseNotesAsync();
            Assert.Equal(new[] { currentVersion, "0.9.0" }, releases.Select(x => x.Version));
            Assert.Equal(1, updated);
        }
    }
}
