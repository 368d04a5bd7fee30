/*
 * Contract to activate the application asynchronously with a parameter string.
 */
namespace Brireren.Services
{
    using System.Threading.Tasks;

    public interface IApplicationActivationService
    {
        Task ActivateAsync(string parameters);
    }
}
