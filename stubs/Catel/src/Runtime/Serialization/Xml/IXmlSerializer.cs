// Stand-in for Catel's IXmlSerializer (Catel.Runtime.Serialization.Xml), written for this project;
// holds only the members the project calls.
namespace Catel.Runtime.Serialization.Xml
{
    public interface IXmlSerializer : ISerializer
    {
    }
}
