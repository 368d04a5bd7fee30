// Stand-in for Catel's ConfigurationService (Catel.Configuration), written for this project; holds
// only the members the project calls. Values are kept as invariant strings, one XML file per
// container: configuration.xml in the user's roaming or local application data directory of the
// entry assembly (company\product), written on every change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Catel.IO;
using Catel.Logging;

namespace Catel.Configuration
{
    public class ConfigurationService : IConfigurationService
    {
        private static readonly ILog Log = LogManager.GetCurrentClassLogger();

        private readonly object _lock = new object();
        private readonly Dictionary<ConfigurationContainer, Dictionary<string, string>> _values = new Dictionary<ConfigurationContainer, Dictionary<string, string>>();

        public event EventHandler<ConfigurationChangedEventArgs> ConfigurationChanged;

        public virtual string GetConfigurationFileName(ConfigurationContainer container)
        {
            var target = container == ConfigurationContainer.Roaming ? ApplicationDataTarget.UserRoaming : ApplicationDataTarget.UserLocal;
            return System.IO.Path.Combine(Catel.IO.Path.GetApplicationDataDirectory(target), "configuration.xml");
        }

        public T GetValue<T>(ConfigurationContainer container, string key, T defaultValue = default)
        {
            Argument.IsNotNullOrWhitespace(nameof(key), key);

            string text;
            lock (_lock)
            {
                if (!GetValues(container).TryGetValue(key, out text))
                {
                    return defaultValue;
                }
            }

            try
            {
                var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                if (text.Length == 0 && type != typeof(string))
                {
                    return defaultValue;
                }

                return (T)StringToObjectHelper.ToRightType(type, text);
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is ArgumentException || ex is OverflowException)
            {
                Log.Warning(ex, "Cannot convert configuration value '{0}' of '{1}', using the default value", text, key);
                return defaultValue;
            }
        }

        public void SetValue(ConfigurationContainer container, string key, object value)
        {
            Argument.IsNotNullOrWhitespace(nameof(key), key);

            var text = ObjectToStringHelper.ToString(value);
            lock (_lock)
            {
                var values = GetValues(container);
                if (values.TryGetValue(key, out var existing) && existing == text)
                {
                    return;
                }

                values[key] = text;
                Save(container, values);
            }

            ConfigurationChanged?.Invoke(this, new ConfigurationChangedEventArgs(container, key, value));
        }

        public bool IsValueAvailable(ConfigurationContainer container, string key)
        {
            lock (_lock)
            {
                return GetValues(container).ContainsKey(key);
            }
        }

        private Dictionary<string, string> GetValues(ConfigurationContainer container)
        {
            if (_values.TryGetValue(container, out var values))
            {
                return values;
            }

            values = new Dictionary<string, string>();
            var fileName = GetConfigurationFileName(container);
            try
            {
                if (File.Exists(fileName))
                {
                    foreach (var element in XDocument.Load(fileName).Root.Elements("Value"))
                    {
                        values[(string)element.Attribute("Key")] = element.Value;
                    }
                }
            }
            catch (Exception ex) when (ex is IOException || ex is System.Xml.XmlException || ex is UnauthorizedAccessException)
            {
                Log.Warning(ex, "Cannot read configuration file '{0}', starting with empty values", fileName);
            }

            _values[container] = values;
            return values;
        }

        private void Save(ConfigurationContainer container, Dictionary<string, string> values)
        {
            var fileName = GetConfigurationFileName(container);
            try
            {
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(fileName));
                var document = new XDocument(new XElement("Configuration",
                    values.OrderBy(x => x.Key, StringComparer.Ordinal).Select(x => new XElement("Value", new XAttribute("Key", x.Key), x.Value))));
                document.Save(fileName);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                Log.Warning(ex, "Cannot write configuration file '{0}'", fileName);
            }
        }
    }
}
