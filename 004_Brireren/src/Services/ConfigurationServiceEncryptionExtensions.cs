/*
 * Keeps a secret (such as the account tokens) in roaming configuration, protected with the
 * Windows data protection API for the current user. A value that cannot be unprotected reads as
 * the default value.
 */
namespace Brireren.Services
{
    using System;
    using System.Security.Cryptography;
    using System.Text;
    using Catel;
    using Catel.Configuration;
    using Catel.Logging;

    /// <summary>
    /// A secret is stored as the Base64 text of DPAPI-protected UTF-8 bytes under a roaming
    /// configuration key, and read back by reversing those steps. No extra entropy is passed, so
    /// the CurrentUser scope alone decides who can unprotect the value. An empty string means "no
    /// value" in both directions.
    /// </summary>
    public static class ConfigurationServiceEncryptionExtensions
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ConfigurationServiceEncryptionExtensions));

        public static string GetEncryptedValue(this IConfigurationService configurationService, string key, string defaultValue = "")
        {
            Argument.IsNotNull(() => configurationService);

            // A missing or empty stored value returns defaultValue without trying to decrypt.
            var protectedValue = configurationService.GetRoamingValue(key, string.Empty);
            if (string.IsNullOrEmpty(protectedValue))
            {
                return defaultValue;
            }

            try
            {
                // Both invalid Base64 and data that cannot be unprotected land in the catch, which
                // logs the key but not the value.
                var bytes = ProtectedData.Unprotect(Convert.FromBase64String(protectedValue), null, DataProtectionScope.CurrentUser);
                return Encoding.UTF8.GetString(bytes);
            }
            catch (Exception ex)
            {
                Log.Warning(ex, $"Failed to read encrypted value '{key}'");
                return defaultValue;
            }
        }

        public static void SetEncryptedValue(this IConfigurationService configurationService, string key, string value)
        {
            Argument.IsNotNull(() => configurationService);

            var protectedValue = string.Empty;
            // A null or empty value is written as an empty string, which GetEncryptedValue then
            // reads as defaultValue.
            if (!string.IsNullOrEmpty(value))
            {
                var bytes = ProtectedData.Protect(Encoding.UTF8.GetBytes(value), null, DataProtectionScope.CurrentUser);
                protectedValue = Convert.ToBase64String(bytes);
            }

            configurationService.SetRoamingValue(key, protectedValue);
        }
    }
}
