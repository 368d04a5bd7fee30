// Stand-in for Orc.Scheduling's default service registrations, written for this project.
using System.Runtime.CompilerServices;
using Catel.IoC;

namespace Orc.Scheduling
{
    internal static class SchedulingRegistrations
    {
        [ModuleInitializer]
        internal static void Register()
        {
            ServiceLocator.Default.RegisterTypeIfNotYetRegistered<ISchedulingService, SchedulingService>();
        }
    }
}
