// Stand-in for Catel's CatelEnvironment (Catel), written for this project. The project only names the
// type (to load the assembly).
namespace Catel
{
    public static class CatelEnvironment
    {
    }
}
