/*
 * Contract with a single synchronous Initialize call.
 */
namespace Brireren
{
    public interface IInitializer
    {
        void Initialize();
    }
}
