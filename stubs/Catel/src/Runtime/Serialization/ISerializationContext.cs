// Stand-in for Catel's ISerializationContext (Catel.Runtime.Serialization), written for this project;
// holds only the members the project calls.
using System;

namespace Catel.Runtime.Serialization
{
    public interface ISerializationContext
    {
        object Model { get; }

        Type ModelType { get; }
    }
}
