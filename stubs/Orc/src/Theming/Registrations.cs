// Stand-in for Orc.Theming's default service registrations, written for this project.
using System.IO;
using System.Runtime.CompilerServices;
using Catel.IoC;

namespace Orc.Theming
{
    internal static class ThemingRegistrations
    {
        [ModuleInitializer]
        internal static void Register()
        {
            try
            {
                RegisterWpfServices(ServiceLocator.Default);
            }
            catch (FileNotFoundException)
            {
                // These services are WPF types; without the WPF assemblies (the Linux tests) they are not registered.
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void RegisterWpfServices(IServiceLocator serviceLocator)
        {
            serviceLocator.RegisterTypeIfNotYetRegistered<IAccentColorService, AccentColorService>();
            serviceLocator.RegisterTypeIfNotYetRegistered<IBaseColorSchemeService, BaseColorSchemeService>();
        }
    }
}
