// Stand-in for Catel's SerializerModifierAttribute (Catel.Runtime.Serialization), written for this
// project; holds only the members the project calls.
using System;

namespace Catel.Runtime.Serialization
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class SerializerModifierAttribute : Attribute
    {
        public SerializerModifierAttribute(Type type)
        {
            Argument.IsNotNull(nameof(type), type);

            Type = type;
        }

        public Type Type { get; }
    }
}
