// Stand-in for Orc.FilterBuilder, written for this project; holds only the members the project calls.
using System.Runtime.CompilerServices;
using Catel.IoC;

namespace Orc.FilterBuilder
{
    internal static class FilterBuilderRegistrations
    {
        [ModuleInitializer]
        internal static void Register()
        {
            var serviceLocator = ServiceLocator.Default;
            serviceLocator.RegisterTypeIfNotYetRegistered<IFilterSerializationService, FilterSerializationService>();
            serviceLocator.RegisterTypeIfNotYetRegistered<IFilterSchemeManager, FilterSchemeManager>();
            serviceLocator.RegisterTypeIfNotYetRegistered<IFilterService, FilterService>();
            serviceLocator.RegisterTypeIfNotYetRegistered<IFilterCustomizationService, FilterCustomizationService>();
            serviceLocator.RegisterTypeIfNotYetRegistered<IReflectionService, ReflectionService>();
        }
    }
}
