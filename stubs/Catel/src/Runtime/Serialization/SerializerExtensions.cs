// Stand-in for Catel's serializer extension methods (Catel.Runtime.Serialization), written for this
// project; holds only the members the project calls.
using System.IO;

namespace Catel.Runtime.Serialization
{
    public static class SerializerExtensions
    {
        public static TModel Deserialize<TModel>(this ISerializer serializer, Stream stream)
            => (TModel)serializer.Deserialize(typeof(TModel), stream);
    }
}
