// Stand-in for the default service registrations of Catel's core library, written for this project;
// registers the non-UI services the project resolves.
using System.Runtime.CompilerServices;
using Catel.Configuration;
using Catel.IoC;
using Catel.Runtime.Serialization;
using Catel.Runtime.Serialization.Xml;
using Catel.Services;

namespace Catel
{
    internal static class CoreServicesRegistration
    {
        [ModuleInitializer]
        internal static void Register()
        {
            var serviceLocator = ServiceLocator.Default;
            serviceLocator.RegisterTypeIfNotYetRegistered<IConfigurationService, ConfigurationService>();
            serviceLocator.RegisterTypeIfNotYetRegistered<IAppDataService, AppDataService>();
            serviceLocator.RegisterTypeIfNotYetRegistered<IProcessService, ProcessService>();
            serviceLocator.RegisterTypeIfNotYetRegistered<ISerializationManager, SerializationManager>();
            serviceLocator.RegisterTypeIfNotYetRegistered<IXmlSerializer, XmlSerializer>();
            if (!serviceLocator.IsTypeRegistered<IDependencyResolver>())
            {
                serviceLocator.RegisterInstance<IDependencyResolver>(new DependencyResolver(serviceLocator));
            }
        }
    }
}
