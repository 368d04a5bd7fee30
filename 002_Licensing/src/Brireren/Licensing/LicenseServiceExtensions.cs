/*
 * Reads named values from the stored license XML and turns them into a status and a readable
 * message. Each reader goes through GetLicenseValue, which uses LoadLicenseAsXml and returns "not
 * available" for a missing or blank key and null when reading fails. GetLicenseStatus combines the
 * debugger state, license existence and the expiration value into one LicenseStatus.
 */
using System.Collections.Generic;
using System.Linq;
using Orc.LicenseManager;
using Catel;
using System;
using Catel.Logging;

namespace Brireren.Licensing
{
    public static class LicenseServiceExtensions
    {
        #region Fields
        private static readonly ILog Log = LogManager.GetLogger(typeof(LicenseServiceExtensions));
        #endregion

        #region Methods
        /// <summary>
        /// The outputs start as Valid with a generic message and are overwritten by the first
        /// branch that applies: debugger, missing license, expired, expiring soon, or valid with
        /// holder.
        /// </summary>
        public static void GetLicenseStatus(this ILicenseService licenseService, out LicenseStatus licenseStatus, out string licenseInfo)
        {
            licenseInfo = "License is valid";
            licenseStatus = LicenseStatus.Valid;

            if (System.Diagnostics.Debugger.IsAttached)
            {
                licenseStatus = LicenseStatus.DebugMode;
                licenseInfo = "Debugger is attached, running in debug mode";
                return;
            }

            // Only a license stored for the current user counts here.
            if (!licenseService.LicenseExists(LicenseMode.CurrentUser))
            {
                licenseStatus = LicenseStatus.Invalid;
                licenseInfo = "No license found on this computer";
                return;
            }
            
            var expirationDate = licenseService.GetExpirationDate();
            // A null value (read failure) or a blank one skips the date checks, so the status
            // stays Valid with the generic message.
            if (!string.IsNullOrWhiteSpace(expirationDate))
            {
                // An unparseable value becomes DateTime.MaxValue; for example, the "not available"
                // placeholder for a missing Expiration key ends up Valid with the licensed-to
                // message.
                if (!DateTime.TryParse(expirationDate, out var expiresOn))
                {
                    expiresOn = DateTime.MaxValue;
                }

                // First check hard date
                if (expiresOn < DateTime.Now)
                {
                    licenseStatus = LicenseStatus.Expired;
                    licenseInfo = $"License expired on {expiresOn.ToLongDateString()}";
                    return;
                }            

                // Than check soft date
                if (expiresOn < DateTime.Now.AddDays(14))
                {
                    licenseStatus = LicenseStatus.ExpiringSoon;
                    licenseInfo = $"License will expire soon on {expiresOn.ToLongDateString()}";
                    return;
                }

                licenseStatus = LicenseStatus.Valid;
                licenseInfo = $"License is valid and licensed to {licenseService.GetLicensedTo()}";
            }
        }

        public static string? GetLicensedTo(this ILicenseService licenseService)
        {
            var fullName = licenseService.GetLicenseValue("Licensed to");
            // The placeholder means the "Licensed to" key was missing or blank; the name is then
            // built from FirstName, LastName and Email, but only when all three exist, giving
            // "First Last (email)".
            if (string.Equals(fullName, "not available"))
            {
                var xmlValues = licenseService.LoadLicenseAsXml();
                if (xmlValues is not null)
                {
                    var firstNameModel = xmlValues.FirstOrDefault(x => x.Name == "FirstName");
                    var lastNameModel = xmlValues.FirstOrDefault(x => x.Name == "LastName");
                    var emailModel = xmlValues.FirstOrDefault(x => x.Name == "Email");    

                    if (firstNameModel is not null && lastNameModel is not null && emailModel is not null)
                    {
                        fullName = $"{firstNameModel.Value} {lastNameModel.Value} ({emailModel.Value})";
                    }
                }
            }

            return fullName;
        }

        public static string? GetExpirationDate(this ILicenseService licenseService)
        {
            return licenseService.GetLicenseValue("Expiration");
        }

        public static string? GetLicenseType(this ILicenseService licenseService)
        {
            return licenseService.GetLicenseValue("Type");
        }

        /// <summary>
        /// Returns an empty sequence, never an exception, when there is no stored license or
        /// loading or parsing throws.
        /// </summary>
        private static IEnumerable<XmlDataModel>? LoadLicenseAsXml(this ILicenseService licenseService)
        {
            try
            {
                var license = licenseService.LoadExistingLicense();
                if (string.IsNullOrWhiteSpace(license))
                {
                    return Array.Empty<XmlDataModel>();
                }

                var values = licenseService.LoadXmlFromLicense(license);
                return values;
            }
            catch (Exception ex)
            {
                Log.Warning(ex, "Failed to load license, assuming not available");
                return Array.Empty<XmlDataModel>();
            }
        }

        private static string? GetLicenseValue(this ILicenseService licenseService, string key)
        {
            var fullName = "not available";
            try
            {
                var xmlValues = licenseService.LoadLicenseAsXml();
                if (xmlValues is null)
                {
                    return fullName;
                }

                // Key matching ignores case, and when the key appears more than once the first
                // value wins.
                var fullNameFromLicense = xmlValues.Where(x => string.Equals(x.Name, key, StringComparison.OrdinalIgnoreCase))
                                              .Select(x => x.Value)
                                              .FirstOrDefault();
                if (!string.IsNullOrWhiteSpace(fullNameFromLicense))
                {
                    fullName = fullNameFromLicense;
                }
            }
            catch (Exception ex)
            {
                Log.Warning(ex, "Failed to load license, assuming not available");
                // Null here, as opposed to the "not available" placeholder, tells callers that the
                // read failed rather than that the key was absent.
                return null;
            }

            return fullName;
        }
        #endregion
    }
}
