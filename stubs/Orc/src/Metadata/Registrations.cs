// Stand-in for Orc.Metadata's default service registrations, written for this project.
using System.Runtime.CompilerServices;
using Catel.IoC;

namespace Orc.Metadata
{
    internal static class MetadataRegistrations
    {
        [ModuleInitializer]
        internal static void Register()
        {
            ServiceLocator.Default.RegisterTypeIfNotYetRegistered<IMetadataProvider, ReflectionMetadataProvider>();
        }
    }
}
