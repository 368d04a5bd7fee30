// Stand-in for Catel's dependency resolver (Catel.IoC), written for this project; holds only the
// members the project calls. Resolves through a service locator; types that cannot be resolved give null.
using System;

namespace Catel.IoC
{
    public class DependencyResolver : IDependencyResolver
    {
        private readonly IServiceLocator _serviceLocator;

        public DependencyResolver(IServiceLocator serviceLocator)
        {
            Argument.IsNotNull(nameof(serviceLocator), serviceLocator);

            _serviceLocator = serviceLocator;
        }

        public bool CanResolve(Type type, object tag = null) => _serviceLocator.IsTypeRegistered(type, tag);

        public object Resolve(Type type, object tag = null)
        {
            try
            {
                return _serviceLocator.ResolveType(type, tag);
            }
            catch (TypeNotRegisteredException)
            {
                return null;
            }
        }
    }
}
