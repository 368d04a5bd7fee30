// Stand-in for Orc.SystemInfo's default service registrations, written for this project.
using System.Runtime.CompilerServices;
using Catel.IoC;

namespace Orc.SystemInfo
{
    internal static class SystemInfoRegistrations
    {
        [ModuleInitializer]
        internal static void Register()
        {
            ServiceLocator.Default.RegisterTypeIfNotYetRegistered<ISystemInfoService, SystemInfoService>();
        }
    }
}
