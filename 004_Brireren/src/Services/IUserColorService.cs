/*
 * Loads and saves the user colours file, and switches between the default and another file.
 */
namespace Brireren.Services
{
    using System.Threading.Tasks;

    public interface IUserColorService
    {
        Task SaveUserColorsAsync();
        Task LoadUserColorsAsync();
        void ResetUserColorsFileName();
        void SetUserColorsFileName(string fileName);
    }
}
