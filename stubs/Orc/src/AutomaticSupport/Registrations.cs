// Stand-in for Orc.AutomaticSupport's default service registrations, written for this project.
using System.Runtime.CompilerServices;
using Catel.IoC;

namespace Orc.AutomaticSupport
{
    internal static class AutomaticSupportRegistrations
    {
        [ModuleInitializer]
        internal static void Register()
        {
            ServiceLocator.Default.RegisterTypeIfNotYetRegistered<IAutomaticSupportService, AutomaticSupportService>();
        }
    }
}
