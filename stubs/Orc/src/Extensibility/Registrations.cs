// Stand-in for Orc.Extensibility's default service registrations, written for this project.
using System.Runtime.CompilerServices;
using Catel.IoC;

namespace Orc.Extensibility
{
    internal static class ExtensibilityRegistrations
    {
        [ModuleInitializer]
        internal static void Register()
        {
            ServiceLocator.Default.RegisterTypeIfNotYetRegistered<ILoadedPluginService, LoadedPluginService>();
        }
    }
}
