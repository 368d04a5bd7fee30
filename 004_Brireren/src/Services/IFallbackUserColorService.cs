/*
 * User color service that also accepts a fallback user colors file name.
 */
namespace Brireren.Services
{
    public interface IFallbackUserColorService : IUserColorService
    {
        void SetFallbackUserColorsFileName(string fileName);
    }
}
