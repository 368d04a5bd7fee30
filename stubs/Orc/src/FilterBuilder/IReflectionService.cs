// Stand-in for Orc.FilterBuilder, written for this project; holds only the members the project calls.
namespace Orc.FilterBuilder
{
    /// <summary>
    /// The per-scope service that describes the filtered types; the project only creates, registers and removes it.
    /// </summary>
    public interface IReflectionService
    {
    }
}
