// Stand-in for Catel's ConfigurationChangedEventArgs (Catel.Configuration), written for this project;
// holds only the members the project calls.
using System;

namespace Catel.Configuration
{
    public class ConfigurationChangedEventArgs : EventArgs
    {
        public ConfigurationChangedEventArgs(ConfigurationContainer container, string key, object newValue)
        {
            Container = container;
            Key = key;
            NewValue = newValue;
        }

        public ConfigurationContainer Container { get; }

        public string Key { get; }

        public object NewValue { get; }
    }
}
