using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brireren.DataValidation;
using Brireren.Licensing;
using Catel.IoC;
using Orc.LicenseManager;
using Xunit;

namespace Brireren.Tests.Licensing
{
    public class LicensingTests
    {
        private const string UnsignedLicense = "<License><Attribute name=\"Licensed to\">Tester</Attribute><Attribute name=\"Expiration\">2099-01-01</Attribute><Attribute name=\"MachineID\">X</Attribute></License>";

        public LicensingTests()
        {
            Parts.Initialize(typeof(IDataSource), typeof(Brireren.Licensing.LicenseInfo), typeof(Validator));
        }

        [Fact]
        public async Task StoredLicenceWithoutAVerifiedSignatureIsRefused()
        {
            var serviceLocator = ServiceLocator.Default;
            var licenseInfo = new Brireren.Licensing.LicenseInfo { ApplicationId = "tests", CompanyName = "Brireren.Tests", ProductName = Guid.NewGuid().ToString("N") };
            var service = new LibraryLicenseValidationService(licenseInfo, serviceLocator);
            await Assert.ThrowsAsync<InvalidLicenseException>(service.CheckLicenseAsync);

            var licenseService = serviceLocator.ResolveType<ILicenseService>();
            licenseService.SaveLicense(UnsignedLicense, LicenseMode.CurrentUser);
            try
            {
                await Assert.ThrowsAsync<InvalidLicenseException>(service.CheckLicenseAsync);

                licenseService.GetLicenseStatus(out var status, out _);
                Assert.Equal(LicenseStatus.Invalid, status);
                Assert.Equal(DateTime.MaxValue, service.GetLicenseExpirationDateTime());
            }
            finally
            {
                licenseService.RemoveLicense(LicenseMode.CurrentUser);
            }
        }

        [Fact]
        public void LicenceWhoseExpirationHasPassedIsExpired()
        {
            var licenseService = new FixedLicenseService("<License><Attribute name=\"Expiration\">2001-02-03</Attribute></License>");

            licenseService.GetLicenseStatus(out var status, out var info);

            Assert.Equal(LicenseStatus.Expired, status);
            Assert.StartsWith("License expired on", info);
        }

        [Fact]
        public void LicenceDialogHeaderComesFromTheProgramsLicenceInfo()
        {
            var serviceLocator = ServiceLocator.Default;
            var applicationIdService = serviceLocator.ResolveType<IApplicationIdService>();
            applicationIdService.ApplicationId = null;
            var licenseInfo = new Brireren.Licensing.LicenseInfo { ApplicationId = "app-id", ProductName = "Product", LogoUri = "/logo.png" };
            serviceLocator.RegisterInstance(licenseInfo);

            var header = serviceLocator.ResolveType<ILicenseInfoService>().GetLicenseInfo();

            Assert.Equal("Product", header.Title);
            Assert.Equal("/logo.png", header.ImageUri);
            Assert.Equal("app-id", applicationIdService.ApplicationId);
        }

        [Fact]
        public void DerivedUseNeedsTheLicensedProductAndAMatchingEntryAssembly()
        {
            var serviceLocator = ServiceLocator.Default;
            var applicationIdService = serviceLocator.ResolveType<IApplicationIdService>();
            applicationIdService.CompanyName = "Company";
            applicationIdService.ProductName = "Suite";
            var service = new NoLicenseValidationService();

            Assert.True(service.HasValidLicenseForAnyDerivedLicense("Company", "Suite", Array.Empty<DerivedLicenseUsage>()));
            Assert.False(service.HasValidLicenseForAnyDerivedLicense("Company", "Library", new[] { new DerivedLicenseUsage("Suite", "^NoSuchAssembly$", "Company") }));
            Assert.False(service.HasValidLicenseForAnyDerivedLicense("Company", "Library", new[] { new DerivedLicenseUsage("Other", ".*", "Company") }));
            Assert.True(service.HasValidLicenseForAnyDerivedLicense("Company", "Library", new[] { new DerivedLicenseUsage("Suite", ".*", "Company") }));
        }

        private sealed class FixedLicenseService : ILicenseService
        {
            private readonly string _license;

            public FixedLicenseService(string license) => _license = license;

            public string CurrentLicense => _license;

            public event EventHandler<EventArgs> CurrentLicenseChanged { add { } remove { } }

            public bool LicenseExists(LicenseMode licenseMode = LicenseMode.CurrentUser) => true;

            public string LoadExistingLicense() => _license;

            public void SaveLicense(string license, LicenseMode licenseMode = LicenseMode.CurrentUser) => throw new NotSupportedException();

            public void RemoveLicense(LicenseMode licenseMode = LicenseMode.CurrentUser) => throw new NotSupportedException();

            public List<XmlDataModel> LoadXmlFromLicense(string license) => new LicenseService(new ApplicationIdService()).LoadXmlFromLicense(license);

            public DateTime? GetCurrentLicenseExpirationDateTime() => null;
        }
    }
}
