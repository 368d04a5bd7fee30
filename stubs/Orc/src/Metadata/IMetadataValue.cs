// Stand-in for Orc.Metadata, written for this project; holds only the members the project calls.
namespace Orc.Metadata
{
    public interface IMetadataValue
    {
        IMetadata Metadata { get; }

        object ObjectValue { get; }
    }
}
