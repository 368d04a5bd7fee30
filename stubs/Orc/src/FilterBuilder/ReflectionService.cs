// Stand-in for Orc.FilterBuilder, written for this project; holds only the members the project calls.
namespace Orc.FilterBuilder
{
    public class ReflectionService : IReflectionService
    {
    }
}
