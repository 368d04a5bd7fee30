// Stand-in for Catel's IDependencyResolver (Catel.IoC), written for this project; holds only the
// members the project calls.
using System;

namespace Catel.IoC
{
    public interface IDependencyResolver
    {
        bool CanResolve(Type type, object tag = null);

        object Resolve(Type type, object tag = null);
    }
}
