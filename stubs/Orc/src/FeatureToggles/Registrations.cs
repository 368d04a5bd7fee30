// Stand-in for Orc.FeatureToggles' default service registrations, written for this project.
using System.Runtime.CompilerServices;
using Catel.IoC;

namespace Orc.FeatureToggles
{
    internal static class FeatureTogglesRegistrations
    {
        [ModuleInitializer]
        internal static void Register()
        {
            ServiceLocator.Default.RegisterTypeIfNotYetRegistered<IFeatureToggleService, FeatureToggleService>();
        }
    }
}
