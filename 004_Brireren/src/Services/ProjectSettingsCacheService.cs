/*
 * Keeps setting values in memory, keyed by setting name together with project location, for the
 * lifetime of the instance. Reads and writes build the same combined key and take one lock around
 * the dictionary access.
 */
namespace Brireren.Services
{
    using System.Collections.Concurrent;
    using Catel;

    internal class ProjectSettingsCacheService : IProjectSettingsCacheService
    {
        private readonly ConcurrentDictionary<string, object> _cache = new ConcurrentDictionary<string, object>();

        public bool TryGetValue(string settingName, string projectLocation, out object value)
        {
            Argument.IsNotNullOrEmpty(() => settingName);
            // An empty location is accepted, which yields a key such as "Theme_".
            Argument.IsNotNull(() => projectLocation);

            var key = CreateKey(settingName, projectLocation);

            lock (_cache)
            {
                // A missing key returns false with value set to null.
                return _cache.TryGetValue(key, out value);
            }
        }

        public void SetValue(string settingName, string projectLocation, object value)
        {
            Argument.IsNotNullOrEmpty(() => settingName);
            Argument.IsNotNull(() => projectLocation);

            var key = CreateKey(settingName, projectLocation);

            lock (_cache)
            {
                // Overwrites any earlier value for the same setting and location; null values are
                // stored as well.
                _cache[key] = value;
            }
        }

        private string CreateKey(string settingName, string projectLocation)
        {
            Argument.IsNotNullOrEmpty(() => settingName);
            Argument.IsNotNull(() => projectLocation);

            // The name and location are joined with an underscore, for example "Theme" and
            // "Work/Alpha" give "Theme_Work/Alpha".
            return $"{settingName}_{projectLocation}";
        }
    }
}
