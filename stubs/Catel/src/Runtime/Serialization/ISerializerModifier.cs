// Stand-in for Catel's ISerializerModifier (Catel.Runtime.Serialization), written for this project;
// holds only the members the project calls.
namespace Catel.Runtime.Serialization
{
    public interface ISerializerModifier
    {
        void SerializeMember(ISerializationContext context, MemberValue memberValue);

        void DeserializeMember(ISerializationContext context, MemberValue memberValue);
    }
}
