// Stand-in for Catel's configuration service extension methods (Catel.Configuration), written for
// this project; holds only the members the project calls.
namespace Catel.Configuration
{
    public static class ConfigurationServiceExtensions
    {
        public static T GetRoamingValue<T>(this IConfigurationService configurationService, string key, T defaultValue = default)
            => configurationService.GetValue(ConfigurationContainer.Roaming, key, defaultValue);

        public static void SetRoamingValue(this IConfigurationService configurationService, string key, object value)
            => configurationService.SetValue(ConfigurationContainer.Roaming, key, value);

        public static T GetLocalValue<T>(this IConfigurationService configurationService, string key, T defaultValue = default)
            => configurationService.GetValue(ConfigurationContainer.Local, key, defaultValue);

        public static void SetLocalValue(this IConfigurationService configurationService, string key, object value)
            => configurationService.SetValue(ConfigurationContainer.Local, key, value);

        public static bool IsRoamingValueAvailable(this IConfigurationService configurationService, string key)
            => configurationService.IsValueAvailable(ConfigurationContainer.Roaming, key);

        public static bool IsLocalValueAvailable(this IConfigurationService configurationService, string key)
            => configurationService.IsValueAvailable(ConfigurationContainer.Local, key);
    }
}
