using System.Diagnostics.CodeAnalysis;
using Catel.Reflection;

namespace Brireren.Licensing
{
    [SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "Better readable code")]
    public class LicenseInfo
    {
        public LicenseInfo()
        {
            LicenseServer = "https://portal.vendor.example/api/license";

            NetworkIntervalInMinutes = 15;

            var entryAssembly = AssemblyHelper.GetEntryAssembly();

            CompanyName = entryAssembly.Company();
            ProductName = entryAssembly.Title();
            LogoUri = string.Format("/{0};component/Resources/Images/logo_0128.png", entryAssembly.GetName().Name);
        }

        /// <summary>
        /// Gets or sets the application id.
        /// </summary>
        public string? ApplicationId { get; set; }

        /// <summary>
        /// Gets or sets the license server url.
        /// </summary>
        public string LicenseServer { get; set; }

        /// <summary>
        /// Gets or sets the name of the company.
        /// </summary>
        public string CompanyName { get; set; }

        /// <summary>
        /// Gets or sets the name of the product.
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// Gets or sets the logo uri.
        /// </summary>
        public string LogoUri { get; set; }

        /// <summary>
        /// Gets or sets the network interval in minutes. This value determines how often to validate the license server database
        /// when this machine or host is running in network mode.
        /// </summary>
        /// <value>The network interval in minutes.</value>
        public int NetworkIntervalInMinutes { get; set; }
    }
}
