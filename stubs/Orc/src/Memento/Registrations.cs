// Stand-in for Orc.Memento's default service registrations, written for this project.
using System.Runtime.CompilerServices;
using Catel.IoC;

namespace Orc.Memento
{
    internal static class MementoRegistrations
    {
        [ModuleInitializer]
        internal static void Register()
        {
            ServiceLocator.Default.RegisterTypeIfNotYetRegistered<IMementoService, MementoService>();
        }
    }
}
