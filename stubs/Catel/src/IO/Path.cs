// Stand-in for Catel's path helpers (Catel.IO), written for this project; holds only the members the project calls.
// 005 only imports the namespace; members are added where callers use them.
namespace Catel.IO
{
    public static class Path
    {
    }
}
