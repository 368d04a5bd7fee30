// Stand-in for Catel's LanguageHelper (Catel), written for this project; holds only the members the
// project calls. Looks strings up through the registered ILanguageService.
using Catel.IoC;
using Catel.Services;

namespace Catel
{
    public static class LanguageHelper
    {
        public static string GetString(string resourceName)
            => ServiceLocator.Default.ResolveType<ILanguageService>().GetString(resourceName);
    }
}
