// Stand-in for Catel's serialization context (Catel.Runtime.Serialization), written for this project;
// holds only the members the project calls.
using System;

namespace Catel.Runtime.Serialization
{
    public class SerializationContext : ISerializationContext
    {
        public SerializationContext(object model, Type modelType)
        {
            Model = model;
            ModelType = modelType;
        }

        public object Model { get; }

        public Type ModelType { get; }
    }
}
