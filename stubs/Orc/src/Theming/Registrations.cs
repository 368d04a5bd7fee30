// Stand-in for Orc.Theming's default service registrations, written for this project.
using System.Runtime.CompilerServices;
using Catel.IoC;

namespace Orc.Theming
{
    internal static class ThemingRegistrations
    {
        [ModuleInitializer]
        internal static void Register()
        {
            WpfRegistration.Register(serviceLocator =>
            {
                serviceLocator.RegisterTypeIfNotYetRegistered<IAccentColorService, AccentColorService>();
                serviceLocator.RegisterTypeIfNotYetRegistered<IBaseColorSchemeService, BaseColorSchemeService>();
            });
        }
    }
}
