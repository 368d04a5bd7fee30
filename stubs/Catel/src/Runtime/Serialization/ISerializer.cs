// Stand-in for Catel's ISerializer (Catel.Runtime.Serialization), written for this project; holds only
// the members the project calls.
using System;
using System.IO;

namespace Catel.Runtime.Serialization
{
    public interface ISerializer
    {
        void Serialize(object model, Stream stream);

        object Deserialize(Type modelType, Stream stream);
    }
}
