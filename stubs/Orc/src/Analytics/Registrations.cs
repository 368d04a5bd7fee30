// Stand-in for Orc.Analytics' default service registrations, written for this project.
using System.Runtime.CompilerServices;
using Catel.IoC;

namespace Orc.Analytics
{
    internal static class AnalyticsRegistrations
    {
        [ModuleInitializer]
        internal static void Register()
        {
            ServiceLocator.Default.RegisterTypeIfNotYetRegistered<IAnalyticsService, AnalyticsService>();
        }
    }
}
