/*
 * Contract that executes a given command string asynchronously.
 */
namespace Brireren.Services
{
    using System.Threading.Tasks;

    public interface IApplicationInstanceCommandService
    {
        Task ExecuteCommandAsync(string command);
    }
}
