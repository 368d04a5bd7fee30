/*
 * Reads and writes roaming configuration values under prefixed keys, so each plugin or app-data
 * location keeps its own values, and stores string lists as one "|"-joined value. GetFinalKey
 * resolves its services from the configuration service's dependency resolver on every call. If
 * exactly one plugin is loaded, the prefix is that plugin's name slug. Otherwise the prefix comes
 * from the roaming app-data path, and if that gives nothing the key is used unchanged.
 */
namespace Brireren.Services
{
    using System;
    using System.Collections.Generic;
	using System.Linq;
	using Catel;
    using Catel.Configuration;
    using Catel.IO;
    using Catel.IoC;
	using Catel.Services;
	using Brireren;
	using Orc.Extensibility;

	public static class IConfigurationServiceExtensions
    {
        public static void SetPluginAwareValue(this IConfigurationService configurationService, string key, object value)
        {
            Argument.IsNotNull(() => configurationService);

            var finalKey = GetFinalKey(configurationService, key);
            configurationService.SetRoamingValue(finalKey, value);
        }

        public static T? GetPluginAwareValue<T>(this IConfigurationService configurationService, string key, T? defaultValue = default)
        {
            Argument.IsNotNull(() => configurationService);

            var finalKey = GetFinalKey(configurationService, key);
            return configurationService.GetRoamingValue(finalKey, defaultValue);
        }

        private static string GetFinalKey(this IConfigurationService configurationService, string key)
        {
			var dependencyResolver = configurationService.GetDependencyResolver();
			var appDataService = dependencyResolver.Resolve<IAppDataService>();
			var loadedPluginService = dependencyResolver.Resolve<ILoadedPluginService>();
			// If the loaded-plugin service is null, this gives an empty list, so the count is 0
			// and the plugin prefix is skipped.
			var plugins = loadedPluginService?.GetLoadedPlugins() ?? new();
            if (plugins.Count == 1)
            {
                return $"{plugins[0].Name.GetSlug()}_{key}";
            }

			var appData = appDataService.GetApplicationDataDirectory(ApplicationDataTarget.UserRoaming);
			if (!string.IsNullOrWhiteSpace(appData))
			{
				appData = appData.ToLower();
				appData = appData.ReplaceIgnoreCase(Catel.IO.Path.GetApplicationDataDirectory().ToLower(), string.Empty);
			}

			var finalKey = key;
			// If nothing is left after the base path is removed, the key is returned without a
			// prefix.
			if (!string.IsNullOrWhiteSpace(appData))
			{
				finalKey = $"{appData.GetSlug()}_{key}";
			}

			return finalKey;
        }

        public static List<string> GetSplittedValues(this IConfigurationService configuration, string key, string seperator = "|")
        {
            var value = configuration.GetRoamingValue(key, string.Empty);

            // A missing or empty value gives an empty list, and empty parts are kept, so "a||b"
            // gives "a", "", "b".
            var values = string.IsNullOrEmpty(value) ? new string[0] : value.Split(new string[] { seperator }, StringSplitOptions.None);
            // Duplicates are dropped, keeping the first one in order, so "a|b|a" gives "a", "b".
            return values.Distinct().ToList();
        }

        public static void SetSplittedValues(this IConfigurationService configuration, string key, IEnumerable<string> values)
        {
            Argument.IsNotNull(() => configuration);
            Argument.IsNotNull(() => values);

            // Always joins with "|", the default separator used by GetSplittedValues, and stores
            // duplicates only once.
            var valuesJoined = string.Join("|", values.Distinct());
            configuration.SetRoamingValue(key, valuesJoined);
        }
    }
}
