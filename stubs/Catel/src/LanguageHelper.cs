// Stand-in for Catel's LanguageHelper (Catel), written for this project; holds only the members the project calls.
using Catel.IoC;
using Catel.Services;

namespace Catel
{
    public static class LanguageHelper
    {
        /// <summary>
        /// The string from the registered language service, or the resource name itself when no source has it.
        /// </summary>
        public static string GetString(string resourceName)
            => ServiceLocator.Default.ResolveType<ILanguageService>().GetString(resourceName) ?? resourceName;
    }
}
