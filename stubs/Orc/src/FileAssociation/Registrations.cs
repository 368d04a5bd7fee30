// Stand-in for Orc.FileAssociation's default service registrations, written for this project.
using System.Runtime.CompilerServices;
using Catel.IoC;

namespace Orc.FileAssociation
{
    internal static class FileAssociationRegistrations
    {
        [ModuleInitializer]
        internal static void Register()
        {
            var serviceLocator = ServiceLocator.Default;
            serviceLocator.RegisterTypeIfNotYetRegistered<IApplicationRegistrationService, ApplicationRegistrationService>();
            serviceLocator.RegisterTypeIfNotYetRegistered<IFileAssociationService, FileAssociationService>();
        }
    }
}
