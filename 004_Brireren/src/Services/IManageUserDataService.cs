/*
 * Extends Orchestra's app data management with async resets of filters and workspaces, each
 * returning a bool.
 */
namespace Brireren.Services
{
    using System.Threading.Tasks;

    using Orchestra.Services;

    public interface IManageUserDataService : IManageAppDataService
    {
        Task<bool> ResetFiltersAsync();

        Task<bool> ResetWorkspacesAsync();
    }
}
