/*
 * An async fix step whose flag states whether it may run more than once.
 */
namespace Brireren.Hotfixing
{
    using System.Threading.Tasks;

    public interface IHotfix
    {
        bool AllowMultipleRuns { get; }
        Task ApplyHotfixAsync();
    }
}
