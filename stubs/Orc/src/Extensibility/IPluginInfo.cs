// Stand-in for Orc.Extensibility's plugin information, written for this project; holds only the members the project calls.
namespace Orc.Extensibility
{
    public interface IPluginInfo
    {
        string Name { get; }
    }
}
