/*
 * Scope service that workspace consumers listen to.
 */
namespace Brireren.Services
{
    public interface IWorkspaceScopeService : IScopeService
    {
    }
}
