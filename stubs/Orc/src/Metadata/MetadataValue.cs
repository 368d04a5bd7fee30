// Stand-in for Orc.Metadata, written for this project; holds only the members the project calls.
namespace Orc.Metadata
{
    public class MetadataValue : IMetadataValue
    {
        public MetadataValue(IMetadata metadata, object objectValue)
        {
            Metadata = metadata;
            ObjectValue = objectValue;
        }

        public IMetadata Metadata { get; }

        public object ObjectValue { get; }

        public override string ToString() => $"{Metadata?.Name}: {ObjectValue}";
    }
}
