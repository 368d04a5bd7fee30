/*
 * Restarts the application asynchronously, returning a bool.
 */
namespace Brireren.Services
{
    using System.Threading.Tasks;

    public interface IRestartApplicationService
    {
        Task<bool> RestartAsync();
    }
}
