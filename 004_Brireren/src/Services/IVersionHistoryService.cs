/*
 * Appends the running version to the version history.
 */
namespace Brireren.Services
{
    public interface IVersionHistoryService
    {
        void LogCurrentVersion();
    }
}
