/*
 * Lets callers wait until the tab control is set, before which adding tabs throws.
 */
namespace Brireren.Services
{
    using System.Threading.Tasks;

    public interface ISafeTabService
    {
        Task EnsureTabInitializedAsync();
    }
}
