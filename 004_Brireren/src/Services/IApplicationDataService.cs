/*
 * Contract returning the root location for application data as a string.
 */
namespace Brireren.Services
{
    public interface IApplicationDataService
    {
        string GetApplicationDataRoot();
    }
}
