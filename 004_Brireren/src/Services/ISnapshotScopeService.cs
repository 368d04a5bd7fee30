/*
 * Scope service that snapshot consumers listen to.
 */
namespace Brireren.Services
{
    public interface ISnapshotScopeService : IScopeService
    {
    }
}
