// Stand-in for Catel's IUniqueIdentifyable (Catel), written for this project; holds only the members
// the project calls.
namespace Catel
{
    public interface IUniqueIdentifyable
    {
        int UniqueIdentifier { get; }
    }
}
