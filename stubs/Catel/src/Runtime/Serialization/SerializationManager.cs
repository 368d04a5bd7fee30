// Stand-in for Catel's SerializationManager (Catel.Runtime.Serialization), written for this project;
// holds only the members the project calls.
namespace Catel.Runtime.Serialization
{
    public class SerializationManager : ISerializationManager
    {
    }
}
