/*
 * Internal cache of setting values keyed by setting name and project location, with try-get reads.
 */
namespace Brireren.Services
{
    internal interface IProjectSettingsCacheService
    {
        bool TryGetValue(string settingName, string projectLocation, out object? value);

        void SetValue(string settingName, string projectLocation, object value);
    }
}
