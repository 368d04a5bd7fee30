/*
 * A single entry point that sets up configuration when called.
 */
namespace Brireren.Services
{
    public interface IConfigurationInitializationService
    {
        void Initialize();
    }
}
