/*
 * Applies the hotfixes, taking a reason string that describes the trigger.
 */
namespace Brireren.Hotfixing;

using System.Threading.Tasks;

public interface IHotfixService
{
    Task ApplyHotfixesAsync(string reason);
}
