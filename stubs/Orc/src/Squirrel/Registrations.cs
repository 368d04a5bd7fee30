// Stand-in for Orc.Squirrel's default service registrations, written for this project.
using System.Runtime.CompilerServices;
using Catel.IoC;

namespace Orc.Squirrel
{
    internal static class SquirrelRegistrations
    {
        [ModuleInitializer]
        internal static void Register()
        {
            ServiceLocator.Default.RegisterTypeIfNotYetRegistered<IUpdateService, UpdateService>();
        }
    }
}
