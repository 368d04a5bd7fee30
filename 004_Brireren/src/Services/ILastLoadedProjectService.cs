/*
 * Loads, saves and clears the last loaded project, with a flag for clearing when no project is
 * loaded.
 */
namespace Brireren.Services
{
    using System.Threading.Tasks;

    public interface ILastLoadedProjectService
    {
        Task LoadAsync();

        Task SaveAsync();

        Task ClearAsync();

        bool ClearWhenNoProjectIsLoaded { get; set; }
    }
}
