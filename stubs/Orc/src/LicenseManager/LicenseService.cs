// Stand-in for Orc.LicenseManager's licence service, written for this project; holds only the
// members the project calls. The current user's licence text is kept in a file under the user's
// application data and read back; it counts as a licence only once its vendor signature verifies.
// The vendor's public key is not available here, so no signature verifies and every start finds
// no valid licence. No key is made and none ships.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Catel.Logging;

namespace Orc.LicenseManager
{
    public enum LicenseMode
    {
        CurrentUser,
        MachineWide
    }

    public class XmlDataModel
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }

    public interface ILicenseService
    {
        string CurrentLicense { get; }

        event EventHandler<EventArgs> CurrentLicenseChanged;

        bool LicenseExists(LicenseMode licenseMode = LicenseMode.CurrentUser);

        string LoadExistingLicense();

        void SaveLicense(string license, LicenseMode licenseMode = LicenseMode.CurrentUser);

        void RemoveLicense(LicenseMode licenseMode = LicenseMode.CurrentUser);

        List<XmlDataModel> LoadXmlFromLicense(string license);

        DateTime? GetCurrentLicenseExpirationDateTime();
    }

    public class LicenseService : ILicenseService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(LicenseService));

        private readonly IApplicationIdService _applicationIdService;

        public LicenseService(IApplicationIdService applicationIdService)
        {
            _applicationIdService = applicationIdService;
        }

        public string CurrentLicense { get; private set; }

        public event EventHandler<EventArgs> CurrentLicenseChanged;

        public bool LicenseExists(LicenseMode licenseMode = LicenseMode.CurrentUser) => !string.IsNullOrEmpty(LoadLicense(licenseMode));

        public string LoadExistingLicense()
        {
            var license = LoadLicense(LicenseMode.CurrentUser);
            return string.IsNullOrEmpty(license) ? LoadLicense(LicenseMode.MachineWide) : license;
        }

        private string LoadLicense(LicenseMode licenseMode)
        {
            var path = GetLicensePath(licenseMode);
            if (!File.Exists(path))
            {
                return string.Empty;
            }

            var license = File.ReadAllText(path);
            if (IsSignatureValid(license))
            {
                return license;
            }

            Log.Warning("The licence in '{0}' has no signature that verifies, it is ignored", path);
            return string.Empty;
        }

        public void SaveLicense(string license, LicenseMode licenseMode = LicenseMode.CurrentUser)
        {
            var path = GetLicensePath(licenseMode);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, license ?? string.Empty);

            CurrentLicense = license;
            CurrentLicenseChanged?.Invoke(this, EventArgs.Empty);
        }

        public void RemoveLicense(LicenseMode licenseMode = LicenseMode.CurrentUser)
        {
            var path = GetLicensePath(licenseMode);
            if (File.Exists(path))
            {
                File.Delete(path);
            }

            CurrentLicense = null;
            CurrentLicenseChanged?.Invoke(this, EventArgs.Empty);
        }

        public List<XmlDataModel> LoadXmlFromLicense(string license)
        {
            // A licence is an XML document whose values stand in <Attribute name="...">value</Attribute>
            // elements, or in plain child elements of the root.
            var root = XDocument.Parse(license).Root;
            var result = new List<XmlDataModel>();
            foreach (var element in root.Descendants().Where(x => !x.HasElements))
            {
                var name = (string)element.Attribute("name") ?? element.Name.LocalName;
                result.Add(new XmlDataModel { Name = name, Value = element.Value });
            }

            return result;
        }

        public DateTime? GetCurrentLicenseExpirationDateTime()
        {
            var license = LoadExistingLicense();
            if (string.IsNullOrWhiteSpace(license))
            {
                return null;
            }

            var expiration = LoadXmlFromLicense(license).FirstOrDefault(x => string.Equals(x.Name, "Expiration", StringComparison.OrdinalIgnoreCase));
            return DateTime.TryParse(expiration?.Value, out var dateTime) ? dateTime : null;
        }

        internal static bool IsSignatureValid(string license)
        {
            // Only the vendor's public key could verify a licence's signature, and this stand-in
            // has none: no licence text is ever accepted.
            return false;
        }

        private string GetLicensePath(LicenseMode licenseMode)
        {
            var folder = licenseMode == LicenseMode.CurrentUser ? Environment.SpecialFolder.ApplicationData : Environment.SpecialFolder.CommonApplicationData;
            var company = _applicationIdService.CompanyName ?? string.Empty;
            var product = _applicationIdService.ProductName ?? string.Empty;
            return Path.Combine(Environment.GetFolderPath(folder, Environment.SpecialFolderOption.DoNotVerify), company, product, "LicenseInfo.xml");
        }
    }
}
