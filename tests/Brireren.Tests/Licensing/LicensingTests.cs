/*
 * Tests the licence checks run at start-up and for libraries, the licence dialog header, the
 * status and licensed-to rules, and the derived-licence rule, all against the shared default Catel
 * service locator. The constructor starts the parts that hold the data source, licensing and
 * validation types so that their services are registered. Tests then either resolve the real
 * licence service or hand in a FakeLicenseService that returns a fixed licence text.
 * RecordingLicenseValidationService counts how often the invalid-licence handler runs, which is
 * how a start-up check's outcome is observed. Tests that save or register something undo it in a
 * finally block, because later tests share the same locator and licence store.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brireren.DataValidation;
using Brireren.Licensing;
using Catel.IoC;
using Catel.Reflection;
using Orc.LicenseManager;
using Xunit;

namespace Brireren.Tests.Licensing
{
    public class LicensingTests
    {
        /// <summary>
        /// xUnit creates a new instance of the class for each test, so the parts are started before
        /// each one; Parts.Initialize runs each distinct assembly's initializer under a lock.
        /// </summary>
        public LicensingTests()
        {
            Parts.Initialize(typeof(IDataSource), typeof(Brireren.Licensing.LicenseInfo), typeof(Validator));
        }

        /// <summary>
        /// The GUID product name gives each call a product no other call shares. An empty
        /// licenseServer is the default; ServerIsAskedOnlyWhenOneIsSet passes a non-empty one so
        /// that the check contacts a server.
        /// </summary>
        private static Brireren.Licensing.LicenseInfo CreateLicenseInfo(string licenseServer = "")
            => new Brireren.Licensing.LicenseInfo { ApplicationId = "tests", CompanyName = "Brireren.Tests", ProductName = Guid.NewGuid().ToString("N"), LicenseServer = licenseServer };

        /// <summary>
        /// Builds an unsigned XML licence with the given Expiration text, a fixed Type of Yearly,
        /// and any extra attribute elements appended after them. For example, License("2099-01-01")
        /// expires far in the future, so only a missing signature or some other rule can make it
        /// fail.
        /// </summary>
        private static string License(string expiration, string extra = "")
            => $"<License><Attribute name=\"Expiration\">{expiration}</Attribute><Attribute name=\"Type\">Yearly</Attribute>{extra}</License>";

        [Fact]
        public async Task StartUpCheckHandlesAMissingOrUnsignedLicenceAsInvalid()
        {
            var serviceLocator = ServiceLocator.Default;
            var licenseService = serviceLocator.ResolveType<ILicenseService>();
            var service = new RecordingLicenseValidationService(CreateLicenseInfo(), licenseService);

            // No licence is saved for the current user yet, so the first check counts one invalid
            // result.
            await service.CheckLicenseAsync();
            Assert.Equal(1, service.InvalidCount);

            // The saved text has a far-off expiration but no signature, so the second check must
            // still reject it.
            licenseService.SaveLicense(License("2099-01-01"), LicenseMode.CurrentUser);
            try
            {
                await service.CheckLicenseAsync();
                Assert.Equal(2, service.InvalidCount);
                // The test expects the rejected licence to be gone from the current user's store
                // after the check, and the expiration to read as DateTime.MaxValue.
                Assert.False(licenseService.LicenseExists(LicenseMode.CurrentUser));
                Assert.Equal(DateTime.MaxValue, service.GetLicenseExpirationDateTime());
            }
            finally
            {
                // Removing in finally keeps the saved licence out of later tests that use the same
                // store.
                licenseService.RemoveLicense(LicenseMode.CurrentUser);
            }
        }

        [Fact]
        public async Task LibraryCheckThrowsWithoutALicence()
        {
            // Unlike the start-up service, whose failures these tests count, the library check is
            // expected to throw InvalidLicenseException with this exact message.
            var service = new LibraryLicenseValidationService(CreateLicenseInfo(), ServiceLocator.Default);

            var exception = await Assert.ThrowsAsync<InvalidLicenseException>(service.CheckLicenseAsync);
            Assert.Equal("Cannot find a valid license on this machine", exception.Message);
        }

        [Fact]
        public void LicenceDialogHeaderComesFromTheProgramsLicenceInfo()
        {
            var serviceLocator = ServiceLocator.Default;
            var applicationIdService = serviceLocator.ResolveType<IApplicationIdService>();
            // Clearing ApplicationId first lets the last assertion show that building the header
            // sets it from the registered LicenseInfo.
            applicationIdService.ApplicationId = null;
            serviceLocator.RegisterInstance(new Brireren.Licensing.LicenseInfo { ApplicationId = "app-id", ProductName = "Product", LogoUri = "/logo.png" });

            // The header is expected to take Title from ProductName and ImageUri from LogoUri of
            // the LicenseInfo registered just before.
            var header = serviceLocator.ResolveType<ILicenseInfoService>().GetLicenseInfo();

            Assert.Equal("Product", header.Title);
            Assert.Equal("/logo.png", header.ImageUri);
            Assert.Equal("app-id", applicationIdService.ApplicationId);
        }

        [Fact]
        public void StatusFollowsTheLicenceFields()
        {
            void AssertStatus(LicenseStatus expected, FakeLicenseService licenseService)
            {
                // Only the status is checked; the second out value is discarded.
                licenseService.GetLicenseStatus(out var status, out _);
                Assert.Equal(expected, status);
            }

            // Status by expiration: no licence is Invalid, a past date is Expired, 13 days ahead
            // is ExpiringSoon and 15 days ahead is Valid, so the expiring-soon window ends between
            // 13 and 15 days. The "s" format writes a sortable date and time, such as
            // 2099-01-01T00:00:00.
            AssertStatus(LicenseStatus.Invalid, new FakeLicenseService(null));
            AssertStatus(LicenseStatus.Expired, new FakeLicenseService(License("2001-02-03")));
            AssertStatus(LicenseStatus.ExpiringSoon, new FakeLicenseService(License(DateTime.Now.AddDays(13).ToString("s"))));
            AssertStatus(LicenseStatus.Valid, new FakeLicenseService(License(DateTime.Now.AddDays(15).ToString("s"))));

            var licensed = new FakeLicenseService(License("2099-01-01", "<Attribute name=\"FirstName\">Ann</Attribute><Attribute name=\"LastName\">Lee</Attribute><Attribute name=\"Email\">ann@example.org</Attribute>"));
            // The licensed-to text is the first name, the last name, and then the email in
            // parentheses. The type comes from the Type attribute, and falls back to "not
            // available" when there is no licence.
            Assert.Equal("Ann Lee (ann@example.org)", licensed.GetLicensedTo());
            Assert.Equal("Yearly", licensed.GetLicenseType());
            Assert.Equal("not available", new FakeLicenseService(null).GetLicenseType());
        }

        [Fact]
        public async Task ServerIsAskedOnlyWhenOneIsSet()
        {
            // The same fake licence passes when no server is set. With a server address under the
            // reserved .invalid domain, the host cannot be reached, and the check counts one
            // invalid result.
            var licenseService = new FakeLicenseService(License("2099-01-01"));

            var withoutServer = new RecordingLicenseValidationService(CreateLicenseInfo(), licenseService);
            await withoutServer.CheckLicenseAsync();
            Assert.Equal(0, withoutServer.InvalidCount);

            var withServer = new RecordingLicenseValidationService(CreateLicenseInfo("https://licence.invalid/api"), licenseService);
            await withServer.CheckLicenseAsync();
            Assert.Equal(1, withServer.InvalidCount);
        }

        [Fact]
        public async Task LibraryLicenceNeedsAMachineId()
        {
            var serviceLocator = ServiceLocator.Default;
            var orcValidation = serviceLocator.ResolveType<Orc.LicenseManager.ILicenseValidationService>();
            var withoutMachineId = new FakeLicenseService(License("2099-01-01"));
            // The fake licence has no machine ID attribute. Registering it as the default
            // ILicenseService also hands it to any service that resolves the licence service from
            // the locator.
            serviceLocator.RegisterInstance<ILicenseService>(withoutMachineId);
            try
            {
                var library = typeof(LibraryLicenseValidationService).Assembly;
                // Company and product are read from the attributes of the assembly that defines
                // LibraryLicenseValidationService.
                var licenseInfo = new Brireren.Licensing.LicenseInfo { CompanyName = library.Company(), ProductName = library.Title(), LicenseServer = "" };
                var service = new LibraryLicenseValidationService(licenseInfo, serviceLocator, orcValidation, withoutMachineId);
                var exception = await Assert.ThrowsAsync<InvalidLicenseException>(service.CheckLicenseAsync);
                Assert.Contains("requires a machine ID", exception.Message);
            }
            finally
            {
                // Registering the LicenseService type again puts the default licence service back
                // for the tests that follow.
                serviceLocator.RegisterType<ILicenseService, LicenseService>();
            }
        }

        [Fact]
        public void DerivedUseNeedsTheLicensedProductAndAMatchingEntryAssembly()
        {
            var applicationIdService = ServiceLocator.Default.ResolveType<IApplicationIdService>();
            applicationIdService.CompanyName = "Company";
            applicationIdService.ProductName = "Suite";
            var service = new NoLicenseValidationService();

            // The first case asks for the very company and product just set on the application id
            // service, with no derived usages, and is expected to pass.
            Assert.True(service.HasValidLicenseForAnyDerivedLicense("Company", "Suite", Array.Empty<DerivedLicenseUsage>()));
            // For Library, a Suite usage whose pattern matches no entry assembly fails, and a
            // usage naming another product fails even with .*. Suite with .* passes, so both the
            // product and the entry-assembly pattern must match.
            Assert.False(service.HasValidLicenseForAnyDerivedLicense("Company", "Library", new[] { new DerivedLicenseUsage("Suite", "^NoSuchAssembly$", "Company") }));
            Assert.False(service.HasValidLicenseForAnyDerivedLicense("Company", "Library", new[] { new DerivedLicenseUsage("Other", ".*", "Company") }));
            Assert.True(service.HasValidLicenseForAnyDerivedLicense("Company", "Library", new[] { new DerivedLicenseUsage("Suite", ".*", "Company") }));
        }

        /// <summary>
        /// The base gets the default locator, the Orc validation service resolved from it, and the
        /// licence service the test picks.
        /// </summary>
        private sealed class RecordingLicenseValidationService : DefaultLicenseValidationService
        {
            public RecordingLicenseValidationService(Brireren.Licensing.LicenseInfo licenseInfo, ILicenseService licenseService)
                : base(licenseInfo, Catel.IoC.ServiceLocator.Default, Catel.IoC.ServiceLocator.Default.ResolveType<Orc.LicenseManager.ILicenseValidationService>(), licenseService)
            {
            }

            public int InvalidCount { get; private set; }

            protected override Task HandleInvalidLicenseAsync()
            {
                InvalidCount++;
                // Calling the base keeps the service's own invalid handling, so the counter adds
                // to what a check does rather than replacing it.
                return base.HandleInvalidLicenseAsync();
            }
        }

        /// <summary>
        /// A licence service that holds a licence text as if its signature verified: for the rules behind the checks only.
        /// </summary>
        private sealed class FakeLicenseService : ILicenseService
        {
            private readonly string _license;

            public FakeLicenseService(string license) => _license = license;

            public string CurrentLicense => _license;

            /// <summary>
            /// The licence text never changes, so subscriptions are ignored.
            /// </summary>
            public event EventHandler<EventArgs> CurrentLicenseChanged { add { } remove { } }

            /// <summary>
            /// Every licence mode gives the same answer, because only the one text is held.
            /// </summary>
            public bool LicenseExists(LicenseMode licenseMode = LicenseMode.CurrentUser) => _license is not null;

            public string LoadExistingLicense() => _license ?? string.Empty;

            /// <summary>
            /// Saving and removing throw, so any attempt to change this fake's licence fails the
            /// test.
            /// </summary>
            public void SaveLicense(string license, LicenseMode licenseMode = LicenseMode.CurrentUser) => throw new NotSupportedException();

            public void RemoveLicense(LicenseMode licenseMode = LicenseMode.CurrentUser) => throw new NotSupportedException();

            /// <summary>
            /// Parsing goes through a real LicenseService with a new ApplicationIdService, so the
            /// attributes are read from the text the same way the real service reads them.
            /// </summary>
            public List<XmlDataModel> LoadXmlFromLicense(string license) => new LicenseService(new ApplicationIdService()).LoadXmlFromLicense(license);

            /// <summary>
            /// This always returns null. The statuses in StatusFollowsTheLicenceFields still
            /// differ, so they come from the Expiration attribute in the licence text.
            /// </summary>
            public DateTime? GetCurrentLicenseExpirationDateTime() => null;
        }
    }
}
