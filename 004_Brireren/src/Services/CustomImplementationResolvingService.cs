/*
 * Maps a requested type to its implementation; this default returns the given type unchanged.
 */
namespace Brireren.Services
{
    using System;

    public class CustomImplementationResolvingService : ICustomImplementationResolvingService
    {
        public virtual Type GetCustomImplementation(Type type)
        {
            return type;
        }
    }
}
