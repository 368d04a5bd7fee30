/*
 * Generic shortcut that passes typeof(T) to GetCustomImplementation and returns the Type that
 * service resolves.
 */
using System;

namespace Brireren.Services
{
    public static class ICustomImplementationResolvingServiceExtensions
    {
        public static Type GetCustomImplementation<T>(this ICustomImplementationResolvingService customImplementationResolvingService)
            => customImplementationResolvingService.GetCustomImplementation(typeof(T));
    }
}
