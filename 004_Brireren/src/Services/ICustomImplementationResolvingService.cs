/*
 * Returns a custom implementation type for a given type, or null.
 */
using System;

namespace Brireren.Services
{
    public interface ICustomImplementationResolvingService
    {
        Type? GetCustomImplementation(Type type);
    }
}
