/*
 * Scope service that filter consumers listen to.
 */
namespace Brireren.Services
{
    public interface IFilterScopeService : IScopeService
    {
    }
}
