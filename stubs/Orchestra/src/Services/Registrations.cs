// Stand-in for Orchestra's default service registrations, written for this project.
using System.Runtime.CompilerServices;
using Catel.IoC;

namespace Orchestra.Services
{
    internal static class OrchestraRegistrations
    {
        [ModuleInitializer]
        internal static void Register()
        {
            var serviceLocator = ServiceLocator.Default;
            serviceLocator.RegisterTypeIfNotYetRegistered<IAboutService, AboutService>();
            serviceLocator.RegisterTypeIfNotYetRegistered<ICloseApplicationService, CloseApplicationService>();
            serviceLocator.RegisterTypeIfNotYetRegistered<IEnsureStartupService, EnsureStartupService>();
            serviceLocator.RegisterTypeIfNotYetRegistered<IShellService, ShellService>();
            serviceLocator.RegisterTypeIfNotYetRegistered<IRecentlyUsedItemsService, RecentlyUsedItemsService>();
            serviceLocator.RegisterTypeIfNotYetRegistered<IThirdPartyNoticesService, ThirdPartyNoticesService>();
            serviceLocator.RegisterTypeIfNotYetRegistered<IViewActivationService, ViewActivationService>();
        }
    }
}
