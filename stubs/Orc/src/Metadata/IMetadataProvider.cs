// Stand-in for Orc.Metadata, written for this project; holds only the members the project calls.
using System.Threading.Tasks;

namespace Orc.Metadata
{
    public interface IMetadataProvider
    {
        Task<IObjectWithMetadata> GetMetadataAsync(object instance);
    }
}
