// Stand-in for Catel's dependency resolver extension methods (Catel.IoC), written for this project;
// holds only the members the project calls.
namespace Catel.IoC
{
    public static class DependencyResolverExtensions
    {
        public static T Resolve<T>(this IDependencyResolver dependencyResolver, object tag = null)
            => (T)dependencyResolver.Resolve(typeof(T), tag);

        // Every object shares the default service locator here (see ObjectExtensions.GetServiceLocator).
        public static IDependencyResolver GetDependencyResolver(this object obj)
            => ServiceLocator.Default.ResolveType<IDependencyResolver>();
    }
}
