// Stand-in for Catel's language service (Catel.Services), written for this project; holds only the
// members the project calls. Strings are looked up in the registered resource sources, last
// registered first, then in Catel's own strings (its Properties/Resources.resx).
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Runtime.CompilerServices;
using Catel.IoC;

namespace Catel.Services
{
    public interface ILanguageSource
    {
        string GetSource();
    }

    public class LanguageResourceSource : ILanguageSource
    {
        public LanguageResourceSource(string assemblyName, string namespaceName, string resourceFileName)
        {
            AssemblyName = assemblyName;
            NamespaceName = namespaceName;
            ResourceFileName = resourceFileName;
        }

        public string AssemblyName { get; }

        public string NamespaceName { get; }

        public string ResourceFileName { get; }

        public string GetSource() => $"{NamespaceName}.{ResourceFileName}, {AssemblyName}";
    }

    public interface ILanguageService
    {
        CultureInfo PreferredCulture { get; set; }

        CultureInfo FallbackCulture { get; set; }

        void RegisterLanguageSource(ILanguageSource languageSource);

        string GetString(string resourceName);

        string GetString(string resourceName, CultureInfo cultureInfo);
    }

    public class LanguageService : ILanguageService
    {
        private static readonly ILanguageSource CatelSource = new LanguageResourceSource("Catel", "Catel.Properties", "Resources");

        private readonly List<ILanguageSource> _sources = new List<ILanguageSource>();

        public CultureInfo PreferredCulture { get; set; } = CultureInfo.CurrentUICulture;

        public CultureInfo FallbackCulture { get; set; } = CultureInfo.InvariantCulture;

        public void RegisterLanguageSource(ILanguageSource languageSource) => _sources.Insert(0, languageSource);

        public string GetString(string resourceName) => GetString(resourceName, PreferredCulture) ?? GetString(resourceName, FallbackCulture);

        public string GetString(string resourceName, CultureInfo cultureInfo)
        {
            // Only sources of type LanguageResourceSource are read here, through their assembly,
            // namespace and file name; a source of any other ILanguageSource type is skipped,
            // whereas Catel reads every registered source through the string its GetSource
            // returns.
            foreach (var source in _sources.Append(CatelSource).OfType<LanguageResourceSource>())
            {
                try
                {
                    var assembly = System.Reflection.Assembly.Load(source.AssemblyName);
                    var value = GetString(assembly, $"{source.NamespaceName}.{source.ResourceFileName}", resourceName, cultureInfo);
                    if (value is not null)
                    {
                        return value;
                    }
                }
                catch (System.Exception ex) when (ex is MissingManifestResourceException || ex is System.IO.FileNotFoundException)
                {
                }
            }

            return null;
        }

        private static string GetString(System.Reflection.Assembly assembly, string baseName, string resourceName, CultureInfo cultureInfo)
        {
            try
            {
                return new ResourceManager(baseName, assembly).GetString(resourceName, cultureInfo);
            }
            catch (System.IO.FileNotFoundException)
            {
                // The resource manager reads the assembly's attributes; where those name WPF types that cannot load (Catel's
                // XAML namespace mappings in the Linux test run), the neutral strings are read as the assembly embeds them.
                using (var stream = assembly.GetManifestResourceStream(baseName + ".resources"))
                {
                    return stream is null ? null : new ResourceSet(stream).GetString(resourceName);
                }
            }
        }
    }

    internal static class CatelServicesRegistration
    {
        [ModuleInitializer]
        internal static void Register()
        {
            ServiceLocator.Default.RegisterTypeIfNotYetRegistered<ILanguageService, LanguageService>();
        }
    }
}
