// Stand-in for Orc.Controls' default service registrations, written for this project.
using System.Runtime.CompilerServices;
using Catel.IoC;
using Catel.Services;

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

            // The Orc libraries' own strings (Properties/Resources.resx), such as the validation context's Open and Copy captions.
            ServiceLocator.Default.ResolveType<ILanguageService>().RegisterLanguageSource(new LanguageResourceSource("Orc", "Orc.Properties", "Resources"));
        }
    }
}
