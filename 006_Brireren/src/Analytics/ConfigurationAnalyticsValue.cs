/*
 * One configuration key to report to analytics: the container it is read from, its key and the
 * value reported when the key has never been set.
 */
namespace Brireren.Analytics
{
    using Catel.Configuration;

    public class ConfigurationAnalyticsValue
    {
        public ConfigurationAnalyticsValue(ConfigurationContainer container, string key, object defaultValue)
        {
            Container = container;
            Key = key;
            DefaultValue = defaultValue;
        }

        public ConfigurationContainer Container { get; private set; }

        public string Key { get; private set; }

        public object DefaultValue { get; private set; }
    }
}
