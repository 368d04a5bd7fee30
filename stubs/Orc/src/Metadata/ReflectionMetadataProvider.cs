// Stand-in for Orc.Metadata, written for this project; holds only the members the project calls.
// The metadata of an object are its public properties; an object that already is IObjectWithMetadata is kept.
using System.Threading.Tasks;
using Catel;

namespace Orc.Metadata
{
    public class ReflectionMetadataProvider : IMetadataProvider
    {
        public Task<IObjectWithMetadata> GetMetadataAsync(object instance)
        {
            Argument.IsNotNull(nameof(instance), instance);

            return Task.FromResult(instance as IObjectWithMetadata ?? new ObjectWithMetadata(instance));
        }
    }
}
