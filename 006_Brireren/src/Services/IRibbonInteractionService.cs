/*
 * A service contract that sets up a ribbon and closes its backstage asynchronously.
 */
namespace Brireren.Services
{
    using System.Threading.Tasks;
    using Fluent;

    public interface IRibbonInteractionService
    {
        void Initialize(Ribbon? ribbon = null);
        Task CloseBackstageAsync();
    }
}
