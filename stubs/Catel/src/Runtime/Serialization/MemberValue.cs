// Stand-in for Catel's MemberValue (Catel.Runtime.Serialization), written for this project; holds
// only the members the project calls. One member of a model on its way to or from the XML.
using System;

namespace Catel.Runtime.Serialization
{
    public class MemberValue
    {
        public MemberValue(Type modelType, Type memberType, string name, object value)
        {
            ModelType = modelType;
            MemberType = memberType;
            Name = name;
            Value = value;
        }

        public Type ModelType { get; }

        public Type MemberType { get; }

        public string Name { get; }

        public object Value { get; set; }
    }
}
