// Stand-in for Orc.LicenseManager's licence validation, written for this project; holds only the
// members the project calls. The licence server is not rebuilt: it always refuses, without any
// network call. A local licence is valid only when its signature verifies, which none can here.
using System;
using System.Reflection;
using Catel.Data;
using Catel.Logging;

namespace Orc.LicenseManager
{
    public class LicenseValidationResult
    {
        public bool IsValid { get; set; }

        public string AdditionalInfo { get; set; }
    }

    public interface ILicenseValidationService
    {
        LicenseValidationResult ValidateLicenseOnServer(string license, string serverUrl, Assembly assembly = null);

        IValidationContext ValidateLicense(string license);
    }

    public class LicenseValidationService : ILicenseValidationService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(LicenseValidationService));

        public LicenseValidationResult ValidateLicenseOnServer(string license, string serverUrl, Assembly assembly = null)
        {
            Log.Warning("The licence server stand-in refuses every licence; '{0}' is not contacted", serverUrl);

            return new LicenseValidationResult
            {
                IsValid = false,
                AdditionalInfo = "The licence server is not available, the licence cannot be validated"
            };
        }

        public IValidationContext ValidateLicense(string license)
        {
            var validationContext = new ValidationContext();
            if (string.IsNullOrWhiteSpace(license))
            {
                validationContext.Add(BusinessRuleValidationResult.CreateError("No licence was given"));
            }
            else if (!LicenseService.IsSignatureValid(license))
            {
                validationContext.Add(BusinessRuleValidationResult.CreateError("The licence signature cannot be verified"));
            }

            return validationContext;
        }
    }

    public interface IApplicationIdService
    {
        string ApplicationId { get; set; }

        string CompanyName { get; set; }

        string ProductName { get; set; }
    }

    public class ApplicationIdService : IApplicationIdService
    {
        public string ApplicationId { get; set; }

        public string CompanyName { get; set; }

        public string ProductName { get; set; }
    }

    public interface IExpirationBehavior
    {
        bool IsExpired(DateTime expirationDateTime, DateTime validationDateTime);
    }

    /// <summary>
    /// A licence expires for every version built after its expiration date.
    /// </summary>
    public class PreventUsageOfLaterReleasedVersionsExpirationBehavior : IExpirationBehavior
    {
        public bool IsExpired(DateTime expirationDateTime, DateTime validationDateTime)
        {
            var entryAssembly = Catel.Reflection.AssemblyHelper.GetEntryAssembly();
            var buildDateTime = System.IO.File.GetLastWriteTime(entryAssembly.Location);
            return buildDateTime > expirationDateTime;
        }
    }

    public class LicenseInfo
    {
        public string Title { get; set; }

        public string ImageUri { get; set; }

        public string Text { get; set; }

        public string InfoUrl { get; set; }

        public string PurchaseUrl { get; set; }
    }

    public interface ILicenseInfoService
    {
        LicenseInfo GetLicenseInfo();
    }

    public class LicenseInfoService : ILicenseInfoService
    {
        /// <summary>
        /// Every property of the returned info is null.
        /// </summary>
        public LicenseInfo GetLicenseInfo() => new LicenseInfo();
    }
}
