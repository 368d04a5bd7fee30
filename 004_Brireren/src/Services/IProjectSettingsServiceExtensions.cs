/*
 * Builds a configuration key by putting the scope slug and a dot in front of the key, so key
 * "Width" with a scope gives "<scope slug>.Width"; a blank scope returns the key unchanged.
 */
namespace Brireren.Services
{
	using Catel;
	using Catel.Configuration;

	public static class IProjectSettingsServiceExtensions
    {
        public static string GetConfigurationKey(this IProjectSettingsService projectSettingsService, string key, string scope)
        {
            var result = string.Empty;

            if (!string.IsNullOrWhiteSpace(scope))
            {
                result += $"{scope.GetSlug()}.";
            }

            result += key;

            return result;
        }
    }
}
