// Stand-in for Catel's ISerializationManager (Catel.Runtime.Serialization), written for this project;
// holds only the members the project calls (the project passes it on, calling nothing on it).
namespace Catel.Runtime.Serialization
{
    public interface ISerializationManager
    {
    }
}
