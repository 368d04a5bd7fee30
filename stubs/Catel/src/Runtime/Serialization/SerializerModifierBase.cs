// Stand-in for Catel's SerializerModifierBase (Catel.Runtime.Serialization), written for this project;
// holds only the members the project calls. The base leaves member values unchanged.
namespace Catel.Runtime.Serialization
{
    public abstract class SerializerModifierBase : ISerializerModifier
    {
        public virtual void SerializeMember(ISerializationContext context, MemberValue memberValue)
        {
        }

        public virtual void DeserializeMember(ISerializationContext context, MemberValue memberValue)
        {
        }
    }

    public abstract class SerializerModifierBase<TModel> : SerializerModifierBase
    {
    }
}
