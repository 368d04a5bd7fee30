// Stand-in for Catel's IConfigurationService (Catel.Configuration), written for this project; holds
// only the members the project calls.
using System;

namespace Catel.Configuration
{
    public interface IConfigurationService
    {
        event EventHandler<ConfigurationChangedEventArgs> ConfigurationChanged;

        T GetValue<T>(ConfigurationContainer container, string key, T defaultValue = default);

        void SetValue(ConfigurationContainer container, string key, object value);

        bool IsValueAvailable(ConfigurationContainer container, string key);
    }
}
