// Stand-in for Orc.LicenseManager's default service registrations, written for this project.
using System.Runtime.CompilerServices;
using Catel.IoC;

namespace Orc.LicenseManager
{
    internal static class LicenseManagerRegistrations
    {
        [ModuleInitializer]
        internal static void Register()
        {
            var serviceLocator = ServiceLocator.Default;
            serviceLocator.RegisterTypeIfNotYetRegistered<IApplicationIdService, ApplicationIdService>();
            serviceLocator.RegisterTypeIfNotYetRegistered<ILicenseService, LicenseService>();
            serviceLocator.RegisterTypeIfNotYetRegistered<ILicenseValidationService, LicenseValidationService>();
            serviceLocator.RegisterTypeIfNotYetRegistered<INetworkLicenseService, NetworkLicenseService>();
            serviceLocator.RegisterTypeIfNotYetRegistered<ILicenseInfoService, LicenseInfoService>();
            serviceLocator.RegisterTypeIfNotYetRegistered<ILicenseVisualizerService, DialogLicenseVisualizerService>();
        }
    }
}
