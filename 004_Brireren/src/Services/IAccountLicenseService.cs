/*
 * Contract with one asynchronous call that ensures the account license is valid.
 */
namespace Brireren.Services
{
    using System.Threading.Tasks;

    public interface IAccountLicenseService
    {
        Task EnsureValidLicenseAsync();
    }
}
