// Stand-in for Orc.FeatureToggles' toggle service, written for this project; holds only the members the project calls.
// Toggles come from every IFeatureToggleProvider class found in the loaded assemblies; the values a
// user chose are kept in an XML file in the user's application data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Catel.IoC;
using Catel.Logging;
using Catel.Reflection;

namespace Orc.FeatureToggles
{
    public class FeatureToggleService : IFeatureToggleService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(FeatureToggleService));

        private readonly ITypeFactory _typeFactory;
        private readonly List<FeatureToggle> _toggles = new List<FeatureToggle>();

        public FeatureToggleService(ITypeFactory typeFactory)
        {
            _typeFactory = typeFactory;
        }

        public event EventHandler<ToggledEventArgs> Toggled;

        public async Task InitializeAndLoadAsync()
        {
            _toggles.Clear();

            var providerTypes = AppDomain.CurrentDomain.GetAssemblies()
                .Where(x => !x.IsDynamic)
                .SelectMany(GetTypes)
                .Where(x => typeof(IFeatureToggleProvider).IsAssignableFrom(x) && x.IsClass && !x.IsAbstract);

            foreach (var providerType in providerTypes)
            {
                var provider = (IFeatureToggleProvider)_typeFactory.CreateInstance(providerType);
                foreach (var toggle in await provider.ProvideTogglesAsync())
                {
                    if (_toggles.Any(x => string.Equals(x.Name, toggle.Name, StringComparison.OrdinalIgnoreCase)))
                    {
                        Log.Warning("Feature toggle '{0}' is provided twice, the first one is kept", toggle.Name);
                        continue;
                    }

                    _toggles.Add(toggle);
                }
            }

            LoadValues();

            Log.Debug("Loaded {0} feature toggles", _toggles.Count);
        }

        public IEnumerable<FeatureToggle> GetToggles() => _toggles.ToArray();

        public bool GetValue(string name, bool defaultValue)
        {
            var toggle = FindToggle(name);
            return toggle?.EffectiveValue ?? defaultValue;
        }

        public void SetValue(string name, bool? value)
        {
            var toggle = FindToggle(name);
            if (toggle is null)
            {
                Log.Warning("Feature toggle '{0}' does not exist", name);
                return;
            }

            var oldValue = toggle.EffectiveValue;
            toggle.Value = value;
            SaveValues();

            if (oldValue != toggle.EffectiveValue)
            {
                Toggled?.Invoke(this, new ToggledEventArgs(toggle, oldValue, toggle.EffectiveValue));
            }
        }

        private FeatureToggle FindToggle(string name) => _toggles.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));

        private void LoadValues()
        {
            var path = GetValuesPath();
            if (!File.Exists(path))
            {
                return;
            }

            foreach (var element in XDocument.Load(path).Root.Elements("Toggle"))
            {
                var toggle = FindToggle((string)element.Attribute("name"));
                if (toggle is not null && bool.TryParse((string)element.Attribute("value"), out var value))
                {
                    toggle.Value = value;
                }
            }
        }

        private void SaveValues()
        {
            var path = GetValuesPath();
            Directory.CreateDirectory(Path.GetDirectoryName(path));

            var root = new XElement("FeatureToggles", _toggles.Where(x => x.Value.HasValue)
                .Select(x => new XElement("Toggle", new XAttribute("name", x.Name), new XAttribute("value", x.Value.Value))));
            new XDocument(root).Save(path);
        }

        private static string GetValuesPath()
        {
            var appName = AssemblyHelper.GetEntryAssembly().GetName().Name;
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), appName, "FeatureToggles.xml");
        }

        private static IEnumerable<Type> GetTypes(System.Reflection.Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (System.Reflection.ReflectionTypeLoadException ex)
            {
                return ex.Types.Where(x => x is not null);
            }
        }
    }
}
