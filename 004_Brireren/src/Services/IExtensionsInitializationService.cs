/*
 * Contract that initializes plugins asynchronously.
 */
namespace Brireren.Services
{
    using System.Threading.Tasks;

    public interface IExtensionsInitializationService
    {
        Task InitializePluginsAsync();
    }
}
