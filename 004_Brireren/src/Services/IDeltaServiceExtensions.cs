/*
 * Typed wrapper over CalculateDelta: it returns default(T) when the service gives a null delta,
 * and otherwise casts the result to T, which throws if the object is not a T.
 */
namespace Brireren.Services
{
    using Catel;
    using Brireren;

    public static class IDeltaServiceExtensions
    {
        public static T? CalculateDelta<T>(this IDeltaService deltaService, T a, T b)
        {
            Argument.IsNotNull(() => deltaService);

            var delta = deltaService.CalculateDelta(a, b);
            if (delta is null)
            {
                return default;
            }

            return (T)delta;
        }
    }
}
