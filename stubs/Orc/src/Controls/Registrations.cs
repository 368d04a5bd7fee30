// Stand-in for Orc.Controls' default service registrations, written for this project.
using System.Runtime.CompilerServices;
using Catel.IoC;

namespace Orc.Controls
{
    internal static class ControlsRegistrations
    {
        [ModuleInitializer]
        internal static void Register()
        {
            WpfRegistration.Register(serviceLocator =>
            {
                serviceLocator.RegisterTypeIfNotYetRegistered<ICalloutManager, CalloutManager>();
            });
        }
    }
}
