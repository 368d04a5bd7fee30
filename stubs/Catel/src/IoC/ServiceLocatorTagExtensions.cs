// Stand-in for Catel's service locator extension methods (Catel.IoC), written for this project; holds only the members
// the project calls: registrations under a tag (a project scope, a provider name) and look-ups that give null instead
// of throwing when nothing is registered.
namespace Catel.IoC
{
    public static class ServiceLocatorTagExtensions
    {
        public static void RegisterTypeWithTag<TService, TServiceImplementation>(this IServiceLocator serviceLocator, object tag, RegistrationType registrationType = RegistrationType.Singleton)
            where TServiceImplementation : TService
            => serviceLocator.RegisterType(typeof(TService), typeof(TServiceImplementation), tag, registrationType);

        public static void RegisterTypeIfNotYetRegisteredWithTag<TService, TServiceImplementation>(this IServiceLocator serviceLocator, object tag, RegistrationType registrationType = RegistrationType.Singleton)
            where TServiceImplementation : TService
            => serviceLocator.RegisterType(typeof(TService), typeof(TServiceImplementation), tag, registrationType, false);

        /// <summary>
        /// The service registered under the tag, or null (default) when none is registered there.
        /// </summary>
        public static TService TryResolveType<TService>(this IServiceLocator serviceLocator, object tag = null)
            => serviceLocator.IsTypeRegistered(typeof(TService), tag) ? (TService)serviceLocator.ResolveType(typeof(TService), tag) : default;

        public static TService ResolveTypeAndReturnNullIfNotRegistered<TService>(this IServiceLocator serviceLocator, object tag = null)
            => serviceLocator.TryResolveType<TService>(tag);
    }
}
