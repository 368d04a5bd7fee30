// Stand-in for Catel's language service (Catel.Services), written for this project; holds only the
// members the project calls. Strings are looked up in the registered resource sources, last
// registered first.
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
        private readonly List<ILanguageSource> _sources = new List<ILanguageSource>();

        public CultureInfo PreferredCulture { get; set; } = CultureInfo.CurrentUICulture;

        public CultureInfo FallbackCulture { get; set; } = CultureInfo.InvariantCulture;

        public void RegisterLanguageSource(ILanguageSource languageSource) => _sources.Insert(0, languageSource);

        public string GetString(string resourceName) => GetString(resourceName, PreferredCulture) ?? GetString(resourceName, FallbackCulture);

        public string GetString(string resourceName, CultureInfo cultureInfo)
        {
            foreach (var source in _sources.OfType<LanguageResourceSource>())
            {
                try
                {
                    var assembly = System.Reflection.Assembly.Load(source.AssemblyName);
                    var manager = new ResourceManager($"{source.NamespaceName}.{source.ResourceFileName}", assembly);
                    var value = manager.GetString(resourceName, cultureInfo);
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
