// Stand-in for Orc.Wizard's default service registrations, written for this project.
using System.Runtime.CompilerServices;
using Catel.IoC;

namespace Orc.Wizard
{
    internal static class WizardRegistrations
    {
        [ModuleInitializer]
        internal static void Register()
        {
            ServiceLocator.Default.RegisterTypeIfNotYetRegistered<IWizardService, WizardService>();
        }
    }
}
