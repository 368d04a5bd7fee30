// Stand-in for Catel's ConfigurationContainer (Catel.Configuration), written for this project; holds
// only the members the project calls.
namespace Catel.Configuration
{
    public enum ConfigurationContainer
    {
        Local,
        Roaming
    }
}
