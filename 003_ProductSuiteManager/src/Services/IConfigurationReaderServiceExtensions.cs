/*
 * Typed lookup of a per-channel configuration value that falls back to a default when the key has
 * no value.
 */
namespace ProductSuiteManager.Services
{
    using Catel;

    public static class IConfigurationReaderServiceExtensions
    {
        public static T GetConfigurationValue<T>(this IConfigurationReaderService configurationReaderService, ReleaseChannel releaseChannel, string key, T defaultValue = default)
        {
            Argument.IsNotNull(() => configurationReaderService);

            var value = configurationReaderService.GetConfigurationValue(releaseChannel, key);
            if (value is null)
            {
                return defaultValue;
            }

            // Converts the raw value to T, so a stored 30 read as int returns 30.
            var typeConvertedValue = Catel.StringToObjectHelper.ToRightType(typeof(T), value);
            return (T)typeConvertedValue;
        }
    }
}
